/*
 * Lets the player pick one jewel from a selection box and hands the chosen row's Value to a
 * caller-supplied callback. Init expects data to be an object[] holding the box item ID (long) and
 * an Action<int>; the reward rows for that ID are sorted by Sorting and shown in a 15-row pooled
 * wrap list. Each row is named after its real index so a click can recover which entry it shows,
 * and selectRealIndex tracks the choice across row recycling. OK stays hidden until a row is
 * clicked.
 */
using UnityEngine;
using System;
using LitJson;
using System.Collections.Generic;

public class JewelSelectBoxPanel : BasePanel {

    #region UI_PARAM

    public UIScrollView ScrollView;
    public EFUIWrapContent Wrapcontent;
    public GameObject CommonJewelSimpleObj;
    public GameObject OkButton;

    #endregion

    #region PARAMS

    Action<int> selectCallback = null;
    List<RowDataContainer.Reward_Jewel.DataSegment> rewardJewelList = new List<global::RowDataContainer.Reward_Jewel.DataSegment>();

    /// <summary>
    /// -1 means nothing chosen; SelectOk does nothing while it holds this value.
    /// </summary>
    int selectRealIndex = -1;

    #endregion
    
    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);
        object[] objList = data as object[];

        ShowSelectBox((long)objList[0]);

        selectCallback = objList[1] as Action<int>;
        UIEventListener.Get(OkButton).onClick = SelectOk;
        OkButton.SetActive(false);
    }

    /// <summary>
    /// A box with no reward rows closes the panel at once.
    /// </summary>
    void ShowSelectBox(long selectBoxID)
    {
        rewardJewelList.Clear();
        rewardJewelList.AddRange(TableManager.GetRewardJewelByItemID(selectBoxID));
        if (rewardJewelList.Count == 0)
        {
            CloseClick();
            return;
        }

        rewardJewelList.Sort((x, y) =>
        {
            return x.Sorting.CompareTo(y.Sorting);
        });

        InitWrapContent();
    }

    void InitWrapContent()
    {
        // Draws the scroll view one depth above this panel.
        ScrollView.GetComponent<UIPanel>().depth = gameObject.GetComponent<UIPanel>().depth + 1;
        NGUITools.RemoveAllChild(Wrapcontent.gameObject);
        Wrapcontent.SetMinMaxIndex(rewardJewelList.Count);
        for (int i = 0; i < 15; i++)
        {
            GameObject newObj = NGUITools.AddChild(Wrapcontent.gameObject, CommonJewelSimpleObj);
            // Each pooled row gets a 390 by 240 collider so the whole row takes the click.
            newObj.GetComponent<BoxCollider>().size = Variable.GetVector3(390, 240, 0);
            UIEventListener.Get(newObj).onClick = JewelSimpleClicked;
        }
        Wrapcontent.SortBasedOnScrollMovement();
        Wrapcontent.onInitializeItem = OnInitializeItem;
        Wrapcontent.UpdateChildren();
        Wrapcontent.ResetClipping();
    }

    /// <summary>
    /// Renames each bound row to its real index and sets its highlight from selectRealIndex, so a
    /// recycled row shows the right selection state.
    /// </summary>
    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (rewardJewelList.Count > Mathf.Abs(realIndex))
        {
            go.SetActive(true);
            go.name = realIndex.ToString();
            Common_JewelSimple simple = go.GetComponent<Common_JewelSimple>();
            simple.SetData(rewardJewelList[Mathf.Abs(realIndex)]);
            if (selectRealIndex == realIndex)
                simple.SetSelectSpriteActive(true);
            else
                simple.SetSelectSpriteActive(false);
        }
        else
            go.SetActive(false);
    }

    void JewelSimpleClicked(GameObject go)
    {
        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.SmallButton]);
        OkButton.SetActive(true);
        // Recovers the entry index from the row name set in OnInitializeItem; clicking the
        // selected row again changes nothing.
        int curSelectIndex = int.Parse(go.name);
        if (selectRealIndex == curSelectIndex)
            return;
        // The previously selected row may have been recycled to another index, in which case no
        // child has that name and only the new row is highlighted.
        Transform releaseTr = Wrapcontent.transform.FindChild(selectRealIndex.ToString());
        if (releaseTr != null)
            releaseTr.GetComponent<Common_JewelSimple>().SetSelectSpriteActive(false);
        go.GetComponent<Common_JewelSimple>().SetSelectSpriteActive(true);
        selectRealIndex = curSelectIndex;
    }

    void SelectOk(GameObject go)
    {
        // Requires a selection and a passing jewel stash check for one jewel; otherwise the panel
        // stays open.
        if (selectRealIndex != -1 && Util.CheckJewelEnoughStash(false, 1))
        {
            if (selectCallback != null)
                selectCallback((int)rewardJewelList[Mathf.Abs(selectRealIndex)].Value);
            CloseClick();
        }
    }
}
