/*
 * Switches an equipment detail view among six sub-panels (info, evolution, search, make, level-up
 * and jewelry setting), sliding each in or out as it is shown or hidden. SetData stores the
 * character, parts and equip data and raises each sub-panel's UIPanel depth above this panel's. It
 * then re-enters the remembered state. ChangeState picks which panels are visible through
 * GameObjectOnOff and then hands the stored data to the panel it targets. CloseClicked steps back
 * one level, popping the static MakeDataList when leaving Search or Make. The current state and
 * MakeDataList are static, so they persist across instances and reopenings.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class CharacterDetailEquipment : MonoBehaviour
{
    public CharacterDetailEquipmentInfo InfoObject;
    public CharacterDetailEquipmentEvolution EvolutionObject;
    public CharacterDetailEquipmentSearch SearchObject;
    public CharacterDetailEquipmentMake MakeObject;
	public CharacterDetailEquipmentLevelUp LevelUpObject;
    public CharacterDetailEquipmentSettingJewelry SettingJewelryObject;

    public UILabel CommonEquipmentTitle;
    public UILabel CommonEquipmentName;

    public enum EquipmentInfoState
    {
        Info,
        Evolution,
        Search,
        Make,
		LevelUp,
        SettingJewelry,
    };

    /// <summary>
    /// Static, so the last view survives between SetData calls; SetData reads it to reopen where
    /// the user left off.
    /// </summary>
    public static EquipmentInfoState CurrentEquipmentInfoState;
    /// <summary>
    /// Back-stack of earlier make targets (item data plus needed count); CloseClicked removes and
    /// reopens the last entry, and SetData empties it.
    /// </summary>
    [HideInInspector]
    public static List<MakeDataClass> MakeDataList = new List<MakeDataClass>();
    public CharacterDetailPanel ParentObject;

    public LDCharacterProperty CharData;
    public RowDataContainer.Char_BasicParts.DataSegment PartsData;

    public LD.Character.Equip EquipInfo;

   
    public void SetData(LDCharacterProperty charData, RowDataContainer.Char_BasicParts.DataSegment partsData, LD.Character.Equip equipInfo)
    {
        // Overwrites any inspector value; ChangeState and CloseClicked dereference ParentObject,
        // so SetData must run before either.
        ParentObject = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>();
        CharData = charData;
        PartsData = partsData;
        EquipInfo = equipInfo;
        
        // Make and Search need item data and a count that SetData cannot supply, so a remembered
        // Make or Search reopens as Evolution.
        if (CurrentEquipmentInfoState == EquipmentInfoState.Make ||
            CurrentEquipmentInfoState == EquipmentInfoState.Search)
            CurrentEquipmentInfoState = EquipmentInfoState.Evolution;

        // A newly opened item starts with an empty back-stack, so CloseClicked cannot pop targets
        // left over from a previous item.
        MakeDataList.Clear();

        // Offsets are Info +70, Evolution/LevelUp/SettingJewelry +80, Search +90 and Make +100;
        // with a base depth of 10, Make (110) draws over Search (100) over Evolution (90) over
        // Info (80) when they are stacked together.
        InfoObject.GetComponent<UIPanel>().depth = gameObject.GetComponent<UIPanel>().depth + 70;
        EvolutionObject.GetComponent<UIPanel>().depth = gameObject.GetComponent<UIPanel>().depth + 80;
        SearchObject.GetComponent<UIPanel>().depth = gameObject.GetComponent<UIPanel>().depth + 90;
        MakeObject.GetComponent<UIPanel>().depth = gameObject.GetComponent<UIPanel>().depth + 100;
		LevelUpObject.GetComponent<UIPanel>().depth = gameObject.GetComponent<UIPanel>().depth + 80;
        SettingJewelryObject.GetComponent<UIPanel>().depth = gameObject.GetComponent<UIPanel>().depth + 80;
        
        ChangeState(CurrentEquipmentInfoState);
    }

    public void ChangeState(EquipmentInfoState state, RowDataContainer.ItemList.DataSegment itemListData = null, int needCount = 0)
    {
        // Cancels pending delayed deactivations, so a panel hidden by an earlier switch is not
        // turned off after this call shows it again.
        StopAllCoroutines();
        CurrentEquipmentInfoState = state;
        // Reset on every switch because only SettingJewelry hides the left object and changes the
        // center layout.
        ParentObject.Basic.LeftObject.SetActive(true);
        ParentObject.Basic.SetCenterObjectNormal();
        switch (CurrentEquipmentInfoState)
        {
            case EquipmentInfoState.Info:
                GameObjectOnOff(InfoObject.gameObject, true);
                GameObjectOnOff(EvolutionObject.gameObject, false);
                GameObjectOnOff(SearchObject.gameObject, false);
                GameObjectOnOff(MakeObject.gameObject, false);
				GameObjectOnOff(LevelUpObject.gameObject, false);
                GameObjectOnOff(SettingJewelryObject.gameObject, false);

                InfoObject.SetData(CharData, PartsData, EquipInfo);
                break;
            case EquipmentInfoState.Evolution:
                GameObjectOnOff(InfoObject.gameObject, false);
                GameObjectOnOff(EvolutionObject.gameObject, true);
                GameObjectOnOff(SearchObject.gameObject, false);
                GameObjectOnOff(MakeObject.gameObject, false);
				GameObjectOnOff(LevelUpObject.gameObject, false);
                GameObjectOnOff(SettingJewelryObject.gameObject, false);
                EvolutionObject.SetData(CharData, PartsData, EquipInfo);
                break;
            case EquipmentInfoState.Search:
                // Search keeps Info and Evolution visible underneath it; the depth offsets make it
                // draw on top.
                GameObjectOnOff(InfoObject.gameObject, true);
                GameObjectOnOff(EvolutionObject.gameObject, true);
                GameObjectOnOff(SearchObject.gameObject, true);
                GameObjectOnOff(MakeObject.gameObject, false);
				GameObjectOnOff(LevelUpObject.gameObject, false);
                GameObjectOnOff(SettingJewelryObject.gameObject, false);
                SearchObject.SetData(CharData, PartsData, EquipInfo, itemListData, needCount);
                break;
            case EquipmentInfoState.Make:
                GameObjectOnOff(InfoObject.gameObject, true);
                GameObjectOnOff(EvolutionObject.gameObject, true);
                GameObjectOnOff(SearchObject.gameObject, false);
                // Reference comparison: the same item data leaves Make as it is, while different
                // data requests the clone transition when Make is already active.
                if(MakeObject.ItemListData == itemListData)
                {
                    GameObjectOnOff(MakeObject.gameObject, true);
                }
                else
                {
                    GameObjectOnOff(MakeObject.gameObject, true, true);
                }
				GameObjectOnOff(LevelUpObject.gameObject, false);
                GameObjectOnOff(SettingJewelryObject.gameObject, false);
                MakeObject.SetData(CharData, PartsData, EquipInfo, itemListData, needCount);
                break;
			case EquipmentInfoState.LevelUp:
				GameObjectOnOff(InfoObject.gameObject, true);
				GameObjectOnOff(EvolutionObject.gameObject, false);
				GameObjectOnOff(SearchObject.gameObject, false);
				GameObjectOnOff(MakeObject.gameObject, false);
				GameObjectOnOff(LevelUpObject.gameObject, true);
                GameObjectOnOff(SettingJewelryObject.gameObject, false);
				LevelUpObject.SetData(CharData, PartsData, EquipInfo);
				break;
            case EquipmentInfoState.SettingJewelry:
                GameObjectOnOff(InfoObject.gameObject, false);
                GameObjectOnOff(EvolutionObject.gameObject, false);
                GameObjectOnOff(SearchObject.gameObject, false);
                GameObjectOnOff(MakeObject.gameObject, false);
                GameObjectOnOff(LevelUpObject.gameObject, false);
                GameObjectOnOff(SettingJewelryObject.gameObject, true);
                // Undone at the top of the next ChangeState call.
                ParentObject.Basic.LeftObject.SetActive(false);
                ParentObject.Basic.SetCenterObjectJewelry();
                SettingJewelryObject.SetData(CharData, PartsData, EquipInfo);
                break;
        }
    }

    /// <summary>
    /// Does nothing for a null object. If the object is already in the requested state, it acts
    /// only when isClone is set. Turning on any panel but Info activates it and slides it in from
    /// the right. Turning off Info deactivates it after 0.5 s with no animation, and turning off
    /// any other panel slides it out first. The last branch, turning on an inactive Info, activates
    /// it instantly without animation.
    /// </summary>
    void GameObjectOnOff(GameObject gob, bool IsOn, bool isClone = false)
    {
        if (null != gob)
        {
            if (gob.activeInHierarchy == IsOn)
            {
                if (isClone)
                {
                    // Copies the active panel under the same parent and at the same place, so its
                    // old contents stay on screen while the original, refilled by the following
                    // SetData, slides in from the right.
                    GameObject cloneChildMake = NGUITools.AddChild(gob.transform.parent.gameObject, gob);
                    cloneChildMake.transform.localPosition = gob.transform.localPosition;
                    cloneChildMake.transform.localScale = gob.transform.localScale;
                    // The copy removes itself after one second.
                    GameObject.Destroy(cloneChildMake, 1.0f);

                    // Assumes the object is the Make panel; the only call with isClone set passes
                    // MakeObject. The copy's material items are also unregistered from the UI
                    // manager's new-object tracking.
                    foreach(Common_Item item in cloneChildMake.GetComponent<CharacterDetailEquipmentMake>().ChildMaterialItemList)
                    {
                        Singleton<GameManager>.instance.UIManager.RemoveNewObj(item.gameObject);
                    }

                    // The callback puts the panel back at the local origin when the animation
                    // ends.
                    UIDirectionManager.SetAnimationDirection(gob, BasePanel.DIRECTERTYPE.FADEIN_AND_MOVE_FROM_RIGHT, () => { gob.transform.localPosition = Vector3.zero; });
                }
               
            }
            else if (IsOn == true && gob.activeInHierarchy == false
                && gob != InfoObject.gameObject)
            {
                gob.SetActive(IsOn);
                UIDirectionManager.SetAnimationDirection(gob, BasePanel.DIRECTERTYPE.FADEIN_AND_MOVE_FROM_RIGHT, () => { gob.transform.localPosition = Vector3.zero; });
            }
            else if (IsOn == false && gob == InfoObject.gameObject)
            {
                
                // Info is hidden without a fade, after the same 0.5 s wait as the other panels.
                StartCoroutine(delay(gob));
            }
            else if (IsOn == false && gob != InfoObject.gameObject)
            {
                UIDirectionManager.SetAnimationDirection(gob, BasePanel.DIRECTERTYPE.FADEOUT_AND_MOVE_TO_RIGHT, () => { gob.transform.localPosition = Vector3.zero; });
                // The 0.5 s wait lets the fade-out play before the panel is deactivated.
                StartCoroutine(delay(gob));
            }
            else
            {
                gob.SetActive(IsOn);
            }
        }
    }

    /// <summary>
    /// Deactivates the object after 0.5 s; StopAllCoroutines in ChangeState cancels it if the view
    /// switches again first.
    /// </summary>
    private IEnumerator delay(GameObject gg)
    {
        yield return new WaitForSeconds(0.5f);

        gg.SetActive(false);
    }

    /// <summary>
    /// Back action for the current state: Info hands control back to the parent panel, and the
    /// other states step toward Info.
    /// </summary>
    public void CloseClicked()
    {
        switch (CurrentEquipmentInfoState)
        {
            case EquipmentInfoState.Info:
                // State stays Info; the parent clears its equipment selection and refreshes its
                // level info and alarm.
                ParentObject.InitLevelInfoArlam();
                ParentObject.SetRightLevelInfo();
                ParentObject.ClearEquipmentListSelectItem();
                ParentObject.CheckLevelInfoArlam();
                break;
            case EquipmentInfoState.Search:
            case EquipmentInfoState.Make:
                // Pops targets in reverse order: with [A, B] it opens Make for B with B's count
                // and leaves [A]. The next close opens A, and the one after that goes to
                // Evolution.
                if (MakeDataList.Count == 0)
                {
                    ChangeState(EquipmentInfoState.Evolution);
                }
                else
                {
                    int lastIndex = MakeDataList.Count - 1;

                    RowDataContainer.ItemList.DataSegment itemListData = MakeDataList[lastIndex].itemListData;
                    int needCount = MakeDataList[lastIndex].needCount;
                    MakeDataList.RemoveAt(lastIndex);

                    ChangeState(EquipmentInfoState.Make, itemListData, needCount);
                }
                break;
            case EquipmentInfoState.Evolution:
                ParentObject.InitLevelInfoArlam();
                // The three evolution buttons are hidden before leaving, so they are off when
                // Evolution is shown again.
                EvolutionObject.LeftButton.SetActive(false);
                EvolutionObject.CenterButton.SetActive(false);
                EvolutionObject.RightButton.SetActive(false);
                ChangeState(EquipmentInfoState.Info);
                ParentObject.CheckLevelInfoArlam();
                break;
			case EquipmentInfoState.LevelUp:
				ParentObject.InitLevelInfoArlam();
				ChangeState(EquipmentInfoState.Info);
				ParentObject.CheckLevelInfoArlam();
				break;
            case EquipmentInfoState.SettingJewelry:

                // CHANGE and TEMPSET stay in SettingJewelry and reset the jewelry panel: to
                // DEFAULT if the equip has a jewel with a nonzero idx, otherwise to EMPTY. Any
                // other jewelry sub-state closes to Info.
                if (SettingJewelryObject.CurrentState == CharacterDetailEquipmentSettingJewelry.SettingJewelryState.CHANGE ||
                    SettingJewelryObject.CurrentState == CharacterDetailEquipmentSettingJewelry.SettingJewelryState.TEMPSET)
                {
                    if (EquipInfo != null && EquipInfo.jewel != null && EquipInfo.jewel.idx != 0)
                    {
                        SettingJewelryObject.ChangeState(CharacterDetailEquipmentSettingJewelry.SettingJewelryState.DEFAULT, true);
                        
                    }
                    else
                    {
                        SettingJewelryObject.ChangeState(CharacterDetailEquipmentSettingJewelry.SettingJewelryState.EMPTY, true);
                    }
                }
                else
                {
                    ChangeState(EquipmentInfoState.Info);
                    
                }
                break;
        }
    }
}
