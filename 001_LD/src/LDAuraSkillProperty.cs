using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Aura data for one level, taken from the two Skills_Aura_Apply rows that bracket that level.
/// </summary>
public class LDAuraSkillProperty
{
	public long ID;								// 오라 스킬 ID
	public int Level;							// 오라 스킬 Level
	public string Name;							// 오라 스킬 Name
	public string Description;					// 오라 스킬 Description (설명에 다른 Value값들을 건내주지 않음... 오류가 생길경우 Null)
	public string Icon;
	
	public long ApplyID;						// 오라 스킬 Apply ID
	
	public string Condition_Target;				// 오라 스킬 Condition Target
	public string Condition_Type;				// 오라 스킬 Condition Type
	public List<string> Condition_Value  = new List<string>();			// 오라 스킬 Condition Value	(개수가 Type 별로 틀림)
	public float Condition_Cooltime;			// 오라 스킬 Condition Cooltime
	
	public string Target;						// 오라 스킬 Target
	public string Type;							// 오라 스킬 Type
	public List<string> Value  = new List<string>();					// 오라 스킬 Value	(개수가 Type 별로 틀림)

	public LDAuraSkillProperty(RowDataContainer.Skills_Aura.DataSegment AuraData, int level)
	{
		// 오라 스킬 Apply 설정
		SetAuraData(AuraData, level);
	}

	/// <summary>
	/// If the aura ID is not in the table, every field keeps its default and the lists stay empty.
	/// </summary>
	public LDAuraSkillProperty(long auraID, int level)
	{
		RowDataContainer.Skills_Aura.DataSegment kAuraData = TableManager.GetSkillAuraByAuraIndex(auraID);
		if(kAuraData != null)
		{
			// 오라 스킬 Apply 설정
			SetAuraData(kAuraData, level);
		}
	}
	
	private void SetAuraData(RowDataContainer.Skills_Aura.DataSegment AuraData, int level)
	{
		// 정보 보전용 값
		ID = AuraData.ID;
		Level = level;
		Name = AuraData.Name != null ? AuraData.Name : "-";
		Icon = AuraData.Icon; 
		
		// 계산 할 필요가 없는 경우
		ApplyID = AuraData.ApplyID;

		RowDataContainer.Skills_Aura_Apply.DataSegment[] AuraApplys = TableManager.FindAuraApplys(ApplyID, Level);
		// A missing bracket row is logged, and the apply fields keep their defaults.
		if(AuraApplys[0] == null || AuraApplys[1] == null)
		{
			Util.AddCrashLog("FindAuraApplys ERROR -- AuraID: "+ID+"   Level: "+Level);
			Debug.LogError("FindAuraApplys ERROR -- AuraID: "+ID+"   Level: "+Level);
			return;
		}

		float VariableValue = 0;
		if (AuraApplys[0].Level == AuraApplys[1].Level)
		{
			VariableValue = 1f;
		}
		else
		{
			// This is the position between the bracket levels. Bracket levels 1 and 5 with level 3
			// give 0.5.
			VariableValue = ((float)(Level - AuraApplys[0].Level)) / (float)(AuraApplys[1].Level - AuraApplys[0].Level);
		}

		// 오라 스킬 Apply 설정
		SetAuraApply(SetAuraApplyVariable(AuraApplys[0], AuraApplys[1], VariableValue));
	}
	
	private void SetAuraApply(RowDataContainer.Skills_Aura_Apply.DataSegment NewAuraApply)
	{
		// 계산 필요한러 경우
		Condition_Target = NewAuraApply.Condition_Target;
		Condition_Type = NewAuraApply.Condition_Type;
		// These lists are appended to, not replaced, so calling this twice would duplicate
		// entries.
		Condition_Value.AddRange(NewAuraApply.Condition_Value);
		Condition_Cooltime = NewAuraApply.Condition_Cooltime;

		Target = NewAuraApply.Target;
		Type = NewAuraApply.Type;
		Value.AddRange(NewAuraApply.Value);

		Description = NewAuraApply.Description;
	}
	
	/// <summary>
	/// Text fields come from the upper row only at a fraction of 1 or more, otherwise from the
	/// lower row. Only AURA_DAMAGE_TIMES values are interpolated, and only up to the shorter value
	/// array. For example, values 2 and 4 at 0.5 give "3".
	/// </summary>
	private RowDataContainer.Skills_Aura_Apply.DataSegment SetAuraApplyVariable(RowDataContainer.Skills_Aura_Apply.DataSegment MinUseItem, RowDataContainer.Skills_Aura_Apply.DataSegment MaxUseItem, float VariableValue)
	{
		RowDataContainer.Skills_Aura_Apply.DataSegment TempAuraApply = new RowDataContainer.Skills_Aura_Apply.DataSegment();
		if (VariableValue >= 1)
		{
			TempAuraApply.Condition_Target = MaxUseItem.Condition_Target;
			TempAuraApply.Condition_Type = MaxUseItem.Condition_Type;
			TempAuraApply.Condition_Value = MaxUseItem.Condition_Value;
			TempAuraApply.Condition_Cooltime = MaxUseItem.Condition_Cooltime;

			TempAuraApply.Target = MaxUseItem.Target;
			TempAuraApply.Type = MaxUseItem.Type;
			TempAuraApply.Value = MaxUseItem.Value;

			TempAuraApply.Description = MaxUseItem.Description;
		}
		else
		{
			TempAuraApply.Condition_Target = MinUseItem.Condition_Target;
			TempAuraApply.Condition_Type = MinUseItem.Condition_Type;
			TempAuraApply.Condition_Value = MinUseItem.Condition_Value;
			TempAuraApply.Condition_Cooltime = MinUseItem.Condition_Cooltime;

			TempAuraApply.Target = MinUseItem.Target;
			TempAuraApply.Type = MinUseItem.Type;
			TempAuraApply.Value = MinUseItem.Value;

			TempAuraApply.Description = MinUseItem.Description;
		}

		if (TempAuraApply.Type == "AURA_DAMAGE_TIMES")
		{
			List<string> Temp = new List<string>();
			for (int i = 0; i < MaxUseItem.Value.Length && i < MinUseItem.Value.Length; ++i)
			{
				Temp.Add(Mathf.Lerp(float.Parse(MinUseItem.Value[i]), float.Parse(MaxUseItem.Value[i]), VariableValue).ToString());
			}

			TempAuraApply.Value = Temp.ToArray();
		}

		return TempAuraApply;

	}
}
