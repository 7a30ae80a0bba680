/*
 * Shows a pick-one reward box. The characters a box item can grant are read from the table,
 * sorted, and listed in a recycled scroll list. Clicking a row fills the left-hand detail view
 * with that character's icons, labels, 3D model and battle point. The chosen row is tracked by its
 * signed list index in selectRealIndex, which both row recycling and clicks read. OK passes the
 * chosen character's Value to the callback given to Init and closes the panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CharacterSelectBoxPanel : BasePanel {
	public UIScrollView ScrollView;
	public EFUIWrapContent Wrapcontent;
	public GameObject CommonCharacterSimpleObj;

	public GameObject LeftRoot;
	public UILabel LeftEmptyLabel;
	public UILabel CharacterName;
	public UISprite Type;
	public UILabel TypeValue;
	public UISprite Attridute;
	public UILabel AttriduteValue;
	public UISprite Position;
	public UILabel PositionValue;
	public UISprite RangeType;
	public UILabel RangeTypeValue;
	public UILabel BattlePointLabel;
	public GameObject Character3DRoot;
	public GameObject Character3DPrefab;
    public GameObject OkButton;

	[HideInInspector]
	public Common_3dCharacter Common3dChar;
	
	/// <summary>
	/// Rewards for the open box, sorted by Sorting; the wrap content's |realIndex| indexes into
	/// this list.
	/// </summary>
	List<RowDataContainer.Reward_Character.DataSegment> rewardCharList = new List<RowDataContainer.Reward_Character.DataSegment>();
	/// <summary>
	/// Signed realIndex of the chosen row, as written in its name; -1 means nothing is chosen, and
	/// SelectOk then does nothing.
	/// </summary>
	int selectRealIndex = -1;
	
	[HideInInspector]
	public bool isLoadDone = true;
	
    Action<int> selectCallback = null;

	public override void Init (UI_PANEL panel, object data)
	{
		base.Init (panel, data);
		Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetUIGroup");
		
		// data is expected to be an object array: [0] the box item ID as a long, and [1] an
		// Action<int> that receives the chosen character's Value.
		object[] param = data as object[];
		
		ShowSelectBox((long)param[0]);
		
        selectCallback = param[1] as Action<int>;

        UIEventListener.Get(OkButton).onClick = SelectOk;
	}
	
	void ShowSelectBox(long selectBoxID) {
		rewardCharList.Clear();
		rewardCharList.AddRange(TableManager.GetRewardCharacterByItemID(selectBoxID));
		
		// A box with no reward characters closes the panel at once.
		if(rewardCharList.Count == 0) {
            CloseClick();
			return;
		}
		
		// Sorts ascending by Sorting, so a lower Sorting value is listed first.
		rewardCharList.Sort(
			delegate(RowDataContainer.Reward_Character.DataSegment x, RowDataContainer.Reward_Character.DataSegment y) {
				return x.Sorting.CompareTo(y.Sorting);
			});
		
		InitWrapContent();
		
		// Passing null shows the empty label and hides the detail view and the OK button until a
		// row is clicked.
		SetLeftInfoByCharacter(null);
	}
	
	void InitWrapContent() {
        // Draws the list one depth above this panel.
        ScrollView.GetComponent<UIPanel>().depth = gameObject.GetComponent<UIPanel>().depth + 1;
		NGUITools.RemoveAllChild(Wrapcontent.gameObject);
		// Limits the wrap content to as many positions as there are rewards.
		Wrapcontent.SetMinMaxIndex(rewardCharList.Count);

		// Eight pooled rows are reused for every reward as the list scrolls.
		for (int i = 0; i < 8; i++)
		{
			GameObject obj = NGUITools.AddChild(Wrapcontent.gameObject, CommonCharacterSimpleObj);
			obj.GetComponent<BoxCollider>().size = Variable.GetVector3(390f, 240f, 0f);
			UIEventListener.Get(obj).onClick = CharacterSimpleClicked;
		}
		
		Wrapcontent.SortBasedOnScrollMovement();
		Wrapcontent.onInitializeItem = OnInitializeItem;
		Wrapcontent.UpdateChildren();
		Wrapcontent.ResetClipping();
	}
	
	public void OnInitializeItem (GameObject go, int wrapIndex, int realIndex)
	{
		// Rows past the end are hidden; for example, with 3 rewards any row whose |realIndex| is 3
		// or more is deactivated.
		if(rewardCharList.Count > Mathf.Abs(realIndex)) {
			go.SetActive(true);
			// The row name carries its realIndex so that CharacterSimpleClicked can map a click
			// back to the list.
			go.name = realIndex.ToString();
			Common_CharacterSimple commonSimple = go.GetComponent<Common_CharacterSimple>();
			bool completeCondition = false;
			// The reward is marked complete when the player already owns this character with a
			// grade above zero.
			if(Singleton<GameManager>.instance.NetdataManager.GetCharacter((int)rewardCharList[Mathf.Abs(realIndex)].Value) != null
			   && Singleton<GameManager>.instance.NetdataManager.GetCharacter((int)rewardCharList[Mathf.Abs(realIndex)].Value).grade > 0) 
			{
				completeCondition = true;
			}
			commonSimple.SetRewardCharacter(rewardCharList[Mathf.Abs(realIndex)], completeCondition);
			// A recycled row checks the selection again, so the highlight follows the data rather
			// than the GameObject.
			if(selectRealIndex == realIndex) {
				commonSimple.SetSelectSpriteActive(true);
            }
            else {
                commonSimple.SetSelectSpriteActive(false);
            }
		}
		else {
			go.SetActive(false);
		}
	}
	
	void CharacterSimpleClicked(GameObject go) {
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[0]);
		
		// Clicks are ignored while a model is loading, though the click sound has already played
		// by then.
		if(!isLoadDone) {
			return;
		}
		
		int realIndex = int.Parse(go.name);
		
		if(selectRealIndex == realIndex) {
			return;
		}
		
		// The previous selection's row is found by name. The lookup is null when nothing was
		// chosen or that row has been recycled to another index, and then only the new row is
		// highlighted.
		Transform selectTr = Wrapcontent.transform.FindChild(selectRealIndex.ToString());
		if(selectTr != null) {
			selectTr.GetComponent<Common_CharacterSimple>().SetSelectSpriteActive(false);
		}
		
		go.GetComponent<Common_CharacterSimple>().SetSelectSpriteActive(true);
		
		selectRealIndex = realIndex;
		
		SetLeftInfoByCharacter(rewardCharList[Mathf.Abs(realIndex)]);
	}
	
	public void Com3dCharacterLoadDone() {
		isLoadDone = true;
	}
	
	void SetLeftInfoByCharacter(RowDataContainer.Reward_Character.DataSegment rewardCharData) {
		LeftRoot.SetActive(rewardCharData != null);
		LeftEmptyLabel.gameObject.SetActive(rewardCharData == null);
        OkButton.SetActive(rewardCharData != null);

        if (rewardCharData == null) return;

		// Character data is built from the reward's Value.
		LDCharacterProperty charData = new LDCharacterProperty((int)rewardCharData.Value);

		int grade = charData.Start_Grade;
        int level = 1;
		// The 3D model object is created on first use and reused after that; either way,
		// isLoadDone stays false until the load callback fires.
		if(null == Common3dChar) {
			GameObject character3DObj = NGUITools.AddChild(Character3DRoot, Character3DPrefab);
			Common3dChar = character3DObj.GetComponent<Common_3dCharacter>();
			isLoadDone = false;
			Common3dChar.Set3dCharacter(Common_3dCharacter.Type.NONE_TITLE, charData.Evolution_Group_Index, grade, level, null, Com3dCharacterLoadDone);
		}
		else {
			isLoadDone = false;
			Common3dChar.Set3dCharacter(Common_3dCharacter.Type.NONE_TITLE, charData.Evolution_Group_Index, grade, level, null, Com3dCharacterLoadDone);
		}
        CharacterName.text = Util.GetCharacterName(charData) + " " + TableManager.ParseUICode("Acc_Level_Up_3") + level;
		Type.spriteName = Util.GetCharacterTypeIconSpriteName((CHARACTER_TYPE)charData.Hero);
		TypeValue.text = Util.GetCharacterTypeString((CHARACTER_TYPE)charData.Hero);

        Singleton<GameManager>.instance.UIManager.SetIcon(Attridute, Util.GetAttributeIconName((ATTRIBUTE)charData.Attribute));

        AttriduteValue.text = Util.GetAttriduteString((ATTRIBUTE)charData.Attribute);
		Position.spriteName = Util.GetPositionIconSpriteName((CHARACTER_POSITION)charData.Position);
		PositionValue.text = Util.GetPositionString((CHARACTER_POSITION)charData.Position);

        Singleton<GameManager>.instance.UIManager.SetIcon(RangeType, Util.GetCharacterRangeTypeSpriteName(charData.TypeID));
        RangeTypeValue.text = Util.GetCharacterRangeTypeString(charData.TypeID);

        // A temporary character at its start grade, level 1 and item advance 1 is built only to
        // work out the battle point shown.
        LD.Character tempCharData = new LD.Character();
        tempCharData.charGrp = charData.Evolution_Group_Index;
        tempCharData.grade = grade;
        tempCharData.level = level;
        tempCharData.itemAdvance = 1;

        LDPawnStatInfo tempStatInfo = CharacterGenerator.GenerateStatInfo(charData, tempCharData);
        long battlePoint = Util.GetCharacterStatStrength(tempCharData, charData, tempStatInfo);

		BattlePointLabel.text = TableManager.ParseUICode("Battle_Point_2") + ": " + battlePoint;

        // When asset bundles are in use, unused character bundles are released after the new model
        // load starts.
        if (Singleton<GameManager>.instance.bBundleLoad)
        {
            LDResourceManager.UnloadUnusedCharacterBundle();
        }
    }

    void SelectOk(GameObject go) {
        // Does nothing until a row has been chosen.
        if (selectRealIndex != -1) {
            if (selectCallback != null)
                selectCallback((int)rewardCharList[Mathf.Abs(selectRealIndex)].Value);

            CloseClick();
        }
    }

	public override void OnEscape ()
	{
		base.OnEscape ();
		CloseClick();
	}
}
