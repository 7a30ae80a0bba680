/*
 * Collects one character class's table data into a flat record. Each non-default constructor finds
 * one Char_Evol_List row: by class ID, by group and grade, or by group and that group's start
 * grade. It copies the per-grade fields, and SetCharListData then copies the shared fields from
 * the group's Char_List row. A missing row at either step logs the problem and leaves the
 * remaining fields at their defaults.
 */
using UnityEngine;
using System;
public class LDCharacterProperty
{

    public LDCharacterProperty()
    {
    }

    public LDCharacterProperty(long FindClassID)
    {
        RowDataContainer.Char_Evol_List.DataSegment CharSeg = TableManager.GetChar_Evol_ListByClassID(FindClassID);

        if (CharSeg != null)
        {
            ClassID = CharSeg.ClassID;
            Evolution_Group_Index = CharSeg.Evolution_Group_Index;
            Evolution_Grade = CharSeg.Evolution_Grade;

            CharacterIcon_C = CharSeg.CharacterIcon_C;
			CharacterIcon_Sq = CharSeg.CharacterIcon_Sq;

			// The table uses "0" for no first name, and that becomes an empty string.
			ClassFirstName = (CharSeg.ClassFirstName == "0") ? string.Empty : CharSeg.ClassFirstName;

            ClassResource = CharSeg.ClassResource;

            Hero = CharSeg.Hero;

            // Char_List is keyed by the group from the evolution row, not by class ID, so every
            // grade of a group shares these fields.
            SetCharListData(Evolution_Group_Index);
        }
        else
        {
            Util.AddCrashLog("Can't Find ClassID : " + (FindClassID).ToString());
			Debug.LogWarning("Can't Find ClassID : " + FindClassID.ToString());
        }
    }


    public LDCharacterProperty(int GroupIndex, int Grade)
    {
         RowDataContainer.Char_Evol_List.DataSegment CharSeg = TableManager.GetChar_Evol_ListByGroupIndex_Grade(GroupIndex, Grade);

        if (CharSeg != null)
        {
            ClassID = CharSeg.ClassID;
            Evolution_Group_Index = CharSeg.Evolution_Group_Index;
            Evolution_Grade = CharSeg.Evolution_Grade;

            CharacterIcon_C = CharSeg.CharacterIcon_C;
			CharacterIcon_Sq = CharSeg.CharacterIcon_Sq;
			ClassFirstName = (CharSeg.ClassFirstName == "0") ? string.Empty : CharSeg.ClassFirstName;
            ClassResource = CharSeg.ClassResource;

            Hero = CharSeg.Hero;

            SetCharListData(Evolution_Group_Index);
        }
        else
        {
            Util.AddCrashLog("LDCharacterProperty(int,int) Can't Find GroupIndex : " + GroupIndex.ToString() + " , Grade : " + Grade.ToString());
			Debug.Log("Can't Find GroupIndex : " + GroupIndex.ToString() + " , Grade : " + Grade.ToString());
        }
    }

    public LDCharacterProperty(int GroupIndex)
    {

        RowDataContainer.Char_List.DataSegment Char_ListSeg = TableManager.GetChar_ListByCharGroupIndex(GroupIndex);

        // Without a Char_List row for the group there is no start grade, so the evolution lookup
        // is skipped and the else branch logs.
        RowDataContainer.Char_Evol_List.DataSegment CharSeg = (Char_ListSeg != null) ? TableManager.GetChar_Evol_ListByGroupIndex_Grade(GroupIndex, Char_ListSeg.Start_Grade) : null;

        if (CharSeg != null)
        {
            ClassID = CharSeg.ClassID;
            Evolution_Group_Index = CharSeg.Evolution_Group_Index;
            Evolution_Grade = CharSeg.Evolution_Grade;

            CharacterIcon_C = CharSeg.CharacterIcon_C;
			CharacterIcon_Sq = CharSeg.CharacterIcon_Sq;
			ClassFirstName = (CharSeg.ClassFirstName == "0") ? string.Empty : CharSeg.ClassFirstName;
            ClassResource = CharSeg.ClassResource;

            Hero = CharSeg.Hero;

            SetCharListData(Evolution_Group_Index);
        }
        else
        {
            Util.AddCrashLog("Can't Find MinGrade GroupIndex : " + GroupIndex.ToString());
			Debug.LogWarning("Can't Find MinGrade GroupIndex : " + GroupIndex.ToString());
        }

    }


    /// <summary>
    /// Fills the fields shared by all grades of a group; each constructor calls it only after its
    /// evolution row is found.
    /// </summary>
    private void SetCharListData(int GroupIndex)
    {
        RowDataContainer.Char_List.DataSegment CharSeg = TableManager.GetChar_ListByCharGroupIndex(GroupIndex);

        if (CharSeg != null)
        {
            Start_Grade = CharSeg.Start_Grade;
            ClassName = CharSeg.ClassName;
            Type_Explain = CharSeg.Type_Explain;
            Character_Story = CharSeg.Character_Story;

            Attribute = CharSeg.Attribute;
            Position = CharSeg.Position;
            TypeID = CharSeg.TypeID;
            Target_Priority = CharSeg.Target_Priority;

            ATK_C = CharSeg.ATK_C;
            DEF_C = CharSeg.DEF_C;
            HP_C = CharSeg.HP_C;
            MP_C = CharSeg.MP_C;
            SPC_C = CharSeg.SPC_C;
            SPR_C = CharSeg.SPR_C;

            MonsterType = CharSeg.MonsterType;
            EXPGroup = CharSeg.EXPGroup;

            MOV_SPEED_BASE = CharSeg.MOV_SPEED_BASE;
            INC_RNG = CharSeg.INC_RNG;

            mainscale = CharSeg.mainscale;
            uiscale = CharSeg.uiscale;
            ingamescale = CharSeg.ingamescale;

			NormalAttackCooltime = CharSeg.NormalAttackCooltime;


            Evolution_Stat_Bonus_Type = CharSeg.Evolution_Stat_Bonus_Type;
        }
        else
        {
            Util.AddCrashLog("Can't Find GroupIndex : " + GroupIndex.ToString());
			Debug.LogWarning("Can't Find GroupIndex : " + GroupIndex.ToString());
        }

    }



	public long ClassID;
	public int Evolution_Group_Index;
	public int Evolution_Grade;
	
	public string CharacterIcon_C;
	public string CharacterIcon_Sq;
	public string ClassFirstName;
	public string ClassResource;
	/// <summary>
	/// CharacterGenerator casts Hero to CHARACTER_TYPE and handles only HERO and FELLOW equipment;
	/// other values get none.
	/// </summary>
	public int Hero;

	// Data from Char_List
	public int Start_Grade;
	public string ClassName;
	public string Type_Explain;
	public string Character_Story;
	
	public int Attribute;
	public int Position;
	public int TypeID;
	public int Target_Priority;
	
	/// <summary>
	/// Class stat constants passed with the level to the stat-constant table; ATK_C also feeds each
	/// part's minimum-damage lookup.
	/// </summary>
	public int ATK_C;
	public int DEF_C;
	public int HP_C;
	public int MP_C;
	public int SPC_C;
    public int SPR_C;

    /// <summary>
    /// MonsterType, together with a grade and a level, selects the monster parameter row.
    /// </summary>
    public int MonsterType;
    public int EXPGroup;

	/// <summary>
	/// Sets both the move speed stat and the navigation agent's speed.
	/// </summary>
	public float MOV_SPEED_BASE;
	/// <summary>
	/// Becomes the pawn's recognition range.
	/// </summary>
	public float INC_RNG;
	
	public float mainscale;
	public float uiscale;
	public float ingamescale;
	
	public float NormalAttackCooltime;
	
	/// <summary>
	/// Paired with a grade, this selects the promotion bonus rows.
	/// </summary>
	public int Evolution_Stat_Bonus_Type;
	
}
