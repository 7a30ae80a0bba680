using UnityEngine;

/// <summary>
/// A hero of the collection (UI/Collection/CollectionDetailPanel, opened with its LDCharacterProperty): its name and
/// the skills it has up to its grade; a skill shows its tooltip (levels 1 and max) as UIManager's Skill tooltip draws it.
/// </summary>
public class CollectionDetailPanel : BasePanel
{
	public UILabel CharacterName;
	public UIGrid skillGrid;
	public GameObject skillPref;

	private LDCharacterProperty charData;

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		charData = (LDCharacterProperty)data;
		CharacterName.text = Util.GetCharacterName(charData);

		NGUITools.RemoveAllChild(skillGrid.gameObject);
		foreach (RowDataContainer.Char_Skill.DataSegment charSkill in TableManager.GetCharSkillsByBelowGrade(charData.Evolution_Group_Index, charData.Evolution_Grade))
		{
			if (charSkill.SkillType != LD.Protocol.Enum.CharSkillTypeInt.Skill)
				continue;
			GameObject skillObj = NGUITools.AddChild(skillGrid.gameObject, skillPref);
			skillObj.name = charSkill.skill_index.ToString();
			skillObj.GetComponent<Common_SkillUI>().SetSkill(new LDSkillProperty(charSkill.skill_index, 1));
			UIEventListener.Get(skillObj).onClick = SelectSkill;
		}
		skillGrid.Reposition();
	}

	void SelectSkill(GameObject skillObj)
	{
		Singleton<GameManager>.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.Skill, skillObj.transform, Vector3.one, new LDSkillProperty(long.Parse(skillObj.name), 1), charData);
	}

	public override void OnEscape()
	{
		CloseClick();
	}
}
