/*
 * Fills one jewel entry: looks up the item row and the enchant status row by the jewel's idx, then
 * draws the name, icon, grade and level points and the main and sub stat lines, tinting the name
 * and its background by jewel type. A State drives the action button and the select and check
 * markers, and ChangeState can be called on its own later to switch it without reloading the
 * jewel.
 */
using UnityEngine;

public class CharacterDetailJewelItem : MonoBehaviour {

	public UILabel JewelName;
	public UISprite JewelNameBG;
	public UISprite JewelIcon;
	public LDJewelPoints JewelGrade;
	public LDJewelPoints JewelLevel;
	public UILabel MainStats;
	public UILabel SubStats;
	public UIButton ActionButton;
	public UILabel ActionButtonLabel;
	public GameObject SelectObject;
	public GameObject CheckObject;
	
	/// <summary>
	/// NONE disables the action button; SELECTABLE enables it with no marker; SELECTED and CHECK
	/// enable it with the same label and show the select or the check marker.
	/// </summary>
	public enum State
	{
		NONE,
		SELECTABLE,
		SELECTED,
		CHECK,
	}
	public State CurrentState;

	public LD.Jewel JewelInfo;
	public RowDataContainer.ItemList.DataSegment ItemJewelData;

	void Start () {
	
	}
	
	public void SetData(LD.Jewel jewelInfo, State state)
	{
		JewelInfo = jewelInfo;

		// The state is applied first and does not depend on the jewel data loaded below.
		ChangeState(state);

		ItemJewelData = TableManager.GetItemListByItemID(JewelInfo.idx);
		RowDataContainer.EnchantStatus.DataSegment enchantStatusData = TableManager.GetEnchantStatusByID(JewelInfo.idx);

		// Grade and level points share jewel type and shine; the last argument tells the grade row
		// apart from the level row.
		JewelGrade.SetPoints(JewelInfo.grade, enchantStatusData.JewelType, enchantStatusData.Shine, true);
		JewelLevel.SetPoints(JewelInfo.level, enchantStatusData.JewelType, enchantStatusData.Shine, false);

		JewelName.text = Util.GetJewelName(ItemJewelData, jewelInfo.superGrade);
		JewelName.color = GetJewelNameColor(enchantStatusData.JewelType);
		JewelNameBG.color = GetJewelNameBGColor(enchantStatusData.JewelType);
		Singleton<GameManager>.instance.UIManager.SetIcon(JewelIcon, Util.GetJewelIconName(enchantStatusData.JewelType, enchantStatusData.Shine, JewelInfo.superGrade));

		// Both stat values depend on grade, level and superGrade together, so changing any of them
		// changes both lines.
		MainStats.text = Util.GetStatValueString(enchantStatusData.Ability_Status) + ": " + Util.GetJewelDataMainResultValue(enchantStatusData, JewelInfo.grade, JewelInfo.level, JewelInfo.superGrade);
		SubStats.text = Util.GetStatValueString(enchantStatusData.SubAbility_Status) + ": " + Util.GetJewelDataSubResultValue(enchantStatusData, JewelInfo.grade, JewelInfo.level, JewelInfo.superGrade);
	}

	public void ChangeState(State state)
	{
		CurrentState = state;
		
		switch(CurrentState)
		{
			case State.NONE:
			{
				SelectObject.SetActive(false);
				CheckObject.SetActive(false);
				
				ActionButton.collider.enabled = false;
				ActionButton.EnableColor(false);
				
				ActionButtonLabel.text = TableManager.ParseUICode("Enchant_UI_10", true);
			}
			break;
			case State.SELECTABLE:
			{
				SelectObject.SetActive(false);
				CheckObject.SetActive(false);
				
				ActionButton.collider.enabled = true;
				ActionButton.EnableColor(true);

				ActionButtonLabel.text = TableManager.ParseUICode("Training_UI_6", true);
			}
			break;
			case State.SELECTED:
			{
				SelectObject.SetActive(true);
				CheckObject.SetActive(false);
				
				ActionButton.collider.enabled = true;
				ActionButton.EnableColor(true);

				ActionButtonLabel.text = TableManager.ParseUICode("N_D_UI_40", true);
			}
			break;
			case State.CHECK:
			{
				SelectObject.SetActive(false);
				CheckObject.SetActive(true);
				
				ActionButton.collider.enabled = true;
				ActionButton.EnableColor(true);
				
				ActionButtonLabel.text = TableManager.ParseUICode("N_D_UI_40", true);
			}
			break;
		}
	}

	/// <summary>
	/// Types 1 to 3 each map to a fixed name tint; any other type falls back to black.
	/// </summary>
	Color GetJewelNameColor(int jewelType)
	{
		if(jewelType == 1)
		{
			return Variable.GetColor(255, 189, 189);
		}
		else if(jewelType == 2)
		{
			return Variable.GetColor(115, 207, 255);
		}
		else if(jewelType == 3)
		{
			return Variable.GetColor(155, 255, 115);
		}
		
		return Variable.GetColor(0, 0, 0);
	}
	
	/// <summary>
	/// Background counterpart of GetJewelNameColor, with the same black fallback for unknown types.
	/// </summary>
	Color GetJewelNameBGColor(int jewelType)
	{
		if(jewelType == 1)
		{
			return Variable.GetColor(171, 1, 1);
		}
		else if(jewelType == 2)
		{
			return Variable.GetColor(0, 58, 174);
		}
		else if(jewelType == 3)
		{
			return Variable.GetColor(40, 118, 1);
		}
		
		return Variable.GetColor(0, 0, 0);
	}
}
