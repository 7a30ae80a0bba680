using UnityEngine;

/// <summary>
/// The hero part of the hero detail page: the 3D model, the battle point and the left and centre
/// areas that the detail views share.
/// </summary>
public class CharacterDetailBasic : MonoBehaviour
{
	public Common_3dCharacter	Common3dChar;
	public GameObject			LeftObject;
	public GameObject			CenterObject;
	public GameObject			ChangeInfoButton;
	public UILabel				BattlePointLabel;

	/// <summary>
	/// Where the centre area stands in the normal views and in the jewel setting view (which also
	/// takes the left area's room).
	/// </summary>
	public Vector3				vCenterNormalPosition	= Vector3.zero;
	public Vector3				vCenterJewelryPosition	= Vector3.zero;

	/// <summary>
	/// False while the hero's model is loading.
	/// </summary>
	[HideInInspector]
	public bool					isLoadDone				= true;

	public void SetData(LDCharacterProperty CharData, LD.Character CharInfo)
	{
		SetBattlePoint(Util.GetCharacterStatStrength(CharInfo, CharData, CharacterGenerator.GenerateStatInfo(CharData, CharInfo)));

		if (Common3dChar == null)
			return;

		isLoadDone = false;
		Common3dChar.Set3dCharacter(Common_3dCharacter.Type.TITLE_MAIN, CharInfo.charGrp, CharInfo.grade, CharInfo.level, CharInfo.spirit, () => { isLoadDone = true; });
	}

	public void SetCenterObjectNormal()
	{
		CenterObject.transform.localPosition = vCenterNormalPosition;
	}

	public void SetCenterObjectJewelry()
	{
		CenterObject.transform.localPosition = vCenterJewelryPosition;
	}

	/// <summary>
	/// An item of the hero was upgraded: the upgrade effect plays over the hero.
	/// </summary>
	public void ItemAdvanceUp()
	{
		UIDirectionManager.ShowGetUpgradeEff(CenterObject, 0f, 0f, -500f, string.Empty, 0);
	}

	public void ChangeBattlePoint(int PrevBattlePoint, int PlusBattlePoint)
	{
		SetBattlePoint(PrevBattlePoint + PlusBattlePoint);
	}

	private void SetBattlePoint(int iBattlePoint)
	{
		if (BattlePointLabel != null)
			BattlePointLabel.text = TableManager.ParseUICode("Battle_Point_2", true) + ": " + iBattlePoint.ToString();
	}
}
