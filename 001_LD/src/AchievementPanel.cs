/*
 * Shows one of five achievement categories in a recycled scroll list, reached through five tab
 * toggles. Selecting a tab calls RefreshView, which updates the per-tab new markers and the
 * claim-all button through CheckNewCompelete, loads that category's achievement types, keeps one
 * entry per achievement group and passes the result to the wrap content, whose item callback fills
 * each visible row. Init registers RefreshAchievementList with EventListener and Hide removes it,
 * so while the panel is open that event rebuilds the list for the category stored in CurType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LD;

public class AchievementPanel : BasePanel
{
    /// <summary>
    /// Values are cast to int and given to GetAchievementTypeList as the category key, so they must
    /// match the categories the achievement manager uses.
    /// </summary>
    public enum ACHIEVEMENT_VIEW_TYPE
    {
        TYPE_DUNGEON = 1,
        TYPE_BATTLE = 2,
        TYPE_GROW = 3,
        TYPE_RECORD = 4,
        TYPE_MISSION = 5
    };
    public UIScrollView scrollView;
    public EFUIWrapContent warpContent;
    public GameObject achievementItemObj;
    public UILabel NoticeLabel;
    public GameObject AllReceiveButton;

    public UIToggle DugeonTab;
    public UIToggle BattleTab;
    public UIToggle GrowTab;
    public UIToggle RecordTab;
    public UIToggle MissionTab;


    /// <summary>
    /// Category last shown, which RefreshAchievementList reloads; before any tab is selected it
    /// holds 0, which has no named member.
    /// </summary>
    private ACHIEVEMENT_VIEW_TYPE CurType;

    /// <summary>
    /// Rows left after the per-group filtering in RefreshView; OnInitializeItem indexes into this
    /// list, so it must stay in step with the count given to SetMinMaxIndex.
    /// </summary>
    private List<RowDataContainer.AchievementType.DataSegment> AchieveList = new List<RowDataContainer.AchievementType.DataSegment>();

    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);

        // Each validator runs when its toggle changes and always returns true, so the change is
        // never refused; only a toggle turning on reloads the list.
        DugeonTab.validator = SelectDungeonTab;
        BattleTab.validator = SelectBattleTab;
        GrowTab.validator = SelectGrowTab;
        RecordTab.validator = SelectRecordTab;
        MissionTab.validator = SelectMissionTab;

		EventListener.RegistEvent( RefreshAchievementList );

		Singleton<GameManager>.instance.AchievementManager.CheckAchievementInfoList( null);
    }
    bool SelectDungeonTab( bool bState )
    {
        if ( bState )
        {
            RefreshView( ACHIEVEMENT_VIEW_TYPE.TYPE_DUNGEON );
        }
        return true;
    }
    bool SelectBattleTab(bool bState)
    {
        if (bState)
        {
            RefreshView(ACHIEVEMENT_VIEW_TYPE.TYPE_BATTLE);
        }
        return true;
    }
    bool SelectGrowTab(bool bState)
    {
        if (bState)
        {
            RefreshView(ACHIEVEMENT_VIEW_TYPE.TYPE_GROW);
        }
        return true;
    }
    bool SelectRecordTab(bool bState)
    {
        if (bState)
        {
            RefreshView(ACHIEVEMENT_VIEW_TYPE.TYPE_RECORD);
        }
        return true;
    }
    bool SelectMissionTab(bool bState)
    {
        if (bState)
        {
            RefreshView(ACHIEVEMENT_VIEW_TYPE.TYPE_MISSION);
        }
        return true;
    }
    /// <summary>
    /// For each category, puts a new marker scaled 0.8 on its tab when the manager counts more than
    /// zero completed achievements there, and removes the marker otherwise. The count for
    /// ACHIEVEMENT_TYPE.NONE decides whether the claim-all button accepts taps and shows its
    /// enabled colour; a count of 0 turns off its collider so taps do nothing.
    /// </summary>
    void CheckNewCompelete()
    {
        int ncnt = 0;
        ncnt = Singleton<GameManager>.instance.AchievementManager.CompleteAchievementCount((int)ACHIEVEMENT_TYPE.DUNGEON);
        
        if (ncnt > 0)
        {           
            Singleton<GameManager>.instance.UIManager.AddNewObj(DugeonTab.gameObject, 0.8f);
        }
        else
        {
            Singleton<GameManager>.instance.UIManager.RemoveNewObj(DugeonTab.gameObject);
        }
        
        ncnt = Singleton<GameManager>.instance.AchievementManager.CompleteAchievementCount((int)ACHIEVEMENT_TYPE.BATTLE);
        if (ncnt > 0)
        {
            Singleton<GameManager>.instance.UIManager.AddNewObj(BattleTab.gameObject, 0.8f);
        }
        else
        {
            Singleton<GameManager>.instance.UIManager.RemoveNewObj(BattleTab.gameObject);
        }
        
        ncnt = Singleton<GameManager>.instance.AchievementManager.CompleteAchievementCount((int)ACHIEVEMENT_TYPE.GROW);
        if (ncnt > 0)
        {
            Singleton<GameManager>.instance.UIManager.AddNewObj(GrowTab.gameObject, 0.8f);
        }
        else
        {
            Singleton<GameManager>.instance.UIManager.RemoveNewObj(GrowTab.gameObject);
        }
        
        ncnt = Singleton<GameManager>.instance.AchievementManager.CompleteAchievementCount((int)ACHIEVEMENT_TYPE.RECORD);
        if (ncnt > 0)
        {
            Singleton<GameManager>.instance.UIManager.AddNewObj(RecordTab.gameObject, 0.8f);
        }
        else
        {
            Singleton<GameManager>.instance.UIManager.RemoveNewObj(RecordTab.gameObject);
        }
        
        ncnt = Singleton<GameManager>.instance.AchievementManager.CompleteAchievementCount((int)ACHIEVEMENT_TYPE.MISSION);
        if (ncnt > 0)
        {
            Singleton<GameManager>.instance.UIManager.AddNewObj(MissionTab.gameObject, 0.8f);
        }
        else
        {
            Singleton<GameManager>.instance.UIManager.RemoveNewObj(MissionTab.gameObject);
        }
        
        if (Singleton<GameManager>.instance.AchievementManager.CompleteAchievementCount((int)ACHIEVEMENT_TYPE.NONE) > 0)
        {
            AllReceiveButton.collider.enabled = true;
            AllReceiveButton.GetComponent<UIButton>().EnableColor(true);
        }
        else
        {
            AllReceiveButton.collider.enabled = false;
            AllReceiveButton.GetComponent<UIButton>().EnableColor(false);
        }
    }

    void RefreshAchievementList()
    {
        CheckNewCompelete();
        RefreshView( CurType );
    }

    void RefreshView(ACHIEVEMENT_VIEW_TYPE NewType)
    {
        CurType = NewType;
        AchieveList.Clear();

        CheckNewCompelete();
        AchieveList.AddRange(Singleton<GameManager>.instance.AchievementManager.GetAchievementTypeList((int)NewType));

        // The nested loops reduce the list to one entry per AchivGroup. For a pair in the same
        // group, an entry whose server level is above the Level of the table row looked up for it
        // is dropped; otherwise the one with the higher ID is dropped. Example: IDs 10 and 12
        // share a group and neither level is above its row's Level; with i at 10 and k at 12, 12
        // is removed and 10 stays.
        int level = 1;
        for (int i = 0; i < AchieveList.Count; i++)
        {
            level = 1;
            // Achievements with no server record are looked up at level 1.
            LD.Achievement NetUserAchieve = Singleton<GameManager>.instance.NetdataManager.GetAchievement(AchieveList[i].ID);
            if (NetUserAchieve != null)
            {
                level = NetUserAchieve.level;
            }

            RowDataContainer.Achievement.DataSegment CurAchieve = TableManager.GetAchievementByMstID(AchieveList[i].ID, level);

            for (int k = 0; k < AchieveList.Count; k++)
            {
                if (i == k)
                {
                    continue;
                }

                level = 1;
                LD.Achievement NetUserAchieve1 = Singleton<GameManager>.instance.NetdataManager.GetAchievement(AchieveList[k].ID);
                if (NetUserAchieve1 != null)
                {
                    level = NetUserAchieve1.level;
                }

                RowDataContainer.Achievement.DataSegment CurAchieve1 = TableManager.GetAchievementByMstID(AchieveList[k].ID, level);

                if (AchieveList[i].AchivGroup == AchieveList[k].AchivGroup)
                {
                    if (NetUserAchieve != null)
                    {
                        if (NetUserAchieve.level > CurAchieve.Level)
                        {
                            // After removing entry i, i is decremented and the inner loop stops,
                            // so the outer loop re-examines the element that slid into position i.
                            AchieveList.RemoveAt(i);
                            i--;
                            break;
                        }
                    }

                    if (NetUserAchieve1 != null)
                    {
                        if (NetUserAchieve1.level > CurAchieve1.Level)
                        {
                            AchieveList.RemoveAt(k);
                            k--;
                        }
                        else
                        {                            
                            if (AchieveList[i].ID < AchieveList[k].ID)
                            {
                                AchieveList.RemoveAt(k);
                                k--;
                            }
                            else
                            {
                                AchieveList.RemoveAt(i);
                                i--;
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (AchieveList[i].ID < AchieveList[k].ID)
                        {
                            AchieveList.RemoveAt(k);
                            k--;
                        }
                        else
                        {
                            AchieveList.RemoveAt(i);
                            i--;
                            break;
                        }
                    }
                }
            }
        }
        // Item objects are created once, five of them, and the wrap content reuses them for every
        // row as the list scrolls.
        if ( warpContent.transform.childCount <= 0 )
        {
            for (int i = 0; i < 5; ++i)
            {
                NGUITools.AddChild(warpContent.gameObject, achievementItemObj);
            }
            warpContent.SortBasedOnScrollMovement();
        }

        // OnInitializeItem hides items past the end of a shorter list, so all are reactivated
        // before the wrap content lays them out again.
        for (int i = 0, imax = warpContent.transform.childCount; i < imax; ++i)
        {
            warpContent.transform.GetChild(i).gameObject.SetActive(true);
        }

        warpContent.onInitializeItem = OnInitializeItem;
        // Limits scrolling to AchieveList.Count rows; the calls after it reposition and rebind the
        // items for the new list.
        warpContent.SetMinMaxIndex(AchieveList.Count);
        warpContent.UpdateChildren();
        warpContent.ResetClipping();
        warpContent.WrapContent();
    }

    /// <summary>
    /// Called by the wrap content for each item it places. realIndex is used as an absolute value,
    /// so -2 and 2 both show AchieveList[2]; an index at or past the list's count hides the item.
    /// </summary>
    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (AchieveList.Count > UnityEngine.Mathf.Abs(realIndex) )
        {
            go.SetActive(true);
            go.GetComponent<AchievementItem>().SetAchievement(AchieveList[UnityEngine.Mathf.Abs(realIndex)]);
        }
        else
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Claims with ACHIEVEMENT_TYPE.NONE as the category, the same key CheckNewCompelete counts to
    /// enable this button.
    /// </summary>
    public void SelectAllRecieveButton()
    {
        Singleton<GameManager>.instance.AchievementManager.RewardAchievement((int)ACHIEVEMENT_TYPE.NONE);

    }
    public override void Hide()
    {
        base.Hide();
		// Removes the handler added in Init so a hidden panel no longer reloads on the event.
		EventListener.RemoveEvent( RefreshAchievementList );
    }
}
