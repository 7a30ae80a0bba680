/*
 * Runs the jewel forest screen: it shows the jewel trees, flies newly gained jewels from a tree
 * into a slide-in gain list, and keeps the jewel inventory counter current. Init sets up the
 * static UI and sends a tree-info request; its callback fills the tree slots. StartGainAnimation
 * spawns one effect per jewel and starts a timer chain through ToEndPos that ends in AddJewelInfo,
 * which prepends each jewel to GainJewelInfoList and refreshes the pooled wrap list. The gain
 * group's x position (-236 hidden, 203 shown) doubles as state: StartGainAnimation only slides it
 * in and clears the list when it is hidden, and OkClick slides it back out.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;

public class JewelForestPanel : BasePanel {

    #region UI_PARAM
    public GameObject[] JewelTreeRootArray;
    public GameObject CommonJewelTreeItem;
    /// <summary>
    /// Filled in Init from the table; tree slot i shows row i, so only the first
    /// min(JewelTreeRootArray.Length, table length) slots get an item.
    /// </summary>
    RowDataContainer.JewelTree.DataSegment[] JewelTreeDataList;

    public GameObject GainScrollGroup;
    public UIScrollView ScrollView;
    public EFUIWrapContent WrapContent;
    public GameObject CommonJewelSimplePrefab;
    public GameObject JewelInvenButton;
    public GameObject OKButton;

    public GameObject GainEffEndRoot;
    public GameObject CommonJewelTreeGainEffItem;

    public GameObject SparkBg;
    public GameObject SparkRect;

    public GameObject GuildSkillInfoGroup;
    public UILabel GuildSkillInfoLabel;
    public GameObject RareJewelGainGroup;

    public GameObject NpcRoot;
    public GameObject NpcPref;

    GameObject NpcObj;

    #endregion

    #region PARAMS

    /// <summary>
    /// Jewels gained in the current viewing of the gain list, newest first; index 0 maps to the top
    /// row of the wrap list.
    /// </summary>
    List<LD.Jewel> GainJewelInfoList = new List<LD.Jewel>();

    /// <summary>
    /// Local z offset added to flying effects so they draw in front of the panel contents.
    /// </summary>
    float zDepthEff = -600;

    #endregion

    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);
        SetGuildSkillInfo();
        // Starts with the rare-jewel banner hidden and reset so ToEndPos can replay it from its
        // tween start.
        ShineJewelGainInfoHide();
        GainJewelInfoList.Clear();
        JewelTreeDataList = TableManager.GetJewelTreeArray();
        // Starts the gain list in its hidden x position, which StartGainAnimation reads to decide
        // whether to slide it in.
        GainScrollGroup.transform.localPosition = Variable.GetVector3(-236, -29, -950);
        UIEventListener.Get(OKButton).onClick = OkClick;
        UIEventListener.Get(JewelInvenButton).onClick = delegate(GameObject go) {
            CharacterListPanel.IsMustJewelInven = true;
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_LIST_PANEL, null);
        };
        // Keeps the flying jewel effects drawn above this panel.
        GainEffEndRoot.GetComponent<UIPanel>().depth = base.GetComponent<UIPanel>().depth + 50;

        LD.EFJewelTreeInfo.Req packet = new LD.EFJewelTreeInfo.Req();
        packet.SetCallBack(JewelTreeInfoListCallback);

        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, packet, false);
        SetNpc();
    }

    void SetNpc()
    {
        Util.RemoveAllChild(NpcRoot, false);
        NpcObj = NGUITools.AddChild(NpcRoot, NpcPref);
        NpcObj.GetComponent<Animator>().SetTrigger("Start");
    }

    /// <summary>
    /// The clan buff row's Guild_Skill_4 (rounded to int) and Guild_Skill_5 (a rate) decide the
    /// info text; the group stays hidden when not in a clan, when the row is missing, or when both
    /// values are zero or less. Each line is wrapped in NGUI colour tags and ends with a newline. A
    /// rate of 0.15 prints as "15.0".
    /// </summary>
    void SetGuildSkillInfo()
    {
        GuildSkillInfoGroup.SetActive(false);
        if(Singleton<GameManager>.instance.NetdataManager.IsJoinClan() == true)
        {
            int ClanLevel = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().level;
            RowDataContainer.Guild_Buff.DataSegment BuffData = TableManager.GetGuildBuffByGuildLevel(ClanLevel);
            if(BuffData != null)
            {
                int Gt_Limit = 0;
                float UseNumRate = 0f;

                Gt_Limit = Mathf.RoundToInt(BuffData.Guild_Skill_4);
                UseNumRate = BuffData.Guild_Skill_5;

                if(Gt_Limit > 0 || UseNumRate > 0)
                {
                    GuildSkillInfoGroup.SetActive(true);
                    string ExplainKey = string.Empty;
                    ExplainKey += "[FFFF3C]" + TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_Forest_UI_21", false), new object[] {Singleton<GameManager>.instance.NetdataManager.GetJoinClan().level.ToString()}) + "[-]\n";
                    if (Gt_Limit > 0)
                        ExplainKey += "[FFFF3C]" + TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_Forest_UI_17", false), new object[] {Gt_Limit.ToString()}) + "[-]\n";
                    else
                        ExplainKey += "[FFFF3C]" + TableManager.ParseUICode("Jewel_Forest_UI_16", true) + "[-]\n";
                    if (UseNumRate > 0f)
                        ExplainKey += "[FFFF3C]" + TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_Forest_UI_20", false), new object[] {(UseNumRate*100).ToString("0.0")}) + "[-]\n";
                    // Drops the trailing newline left by the last appended line.
                    ExplainKey = ExplainKey.Remove(ExplainKey.Length - 1, 1);
                    GuildSkillInfoLabel.text = ExplainKey;
                }
            }
        }
    }

    /// <summary>
    /// Stores every received tree in the shared net data before building the slots, then rebuilds
    /// each slot from scratch so repeated callbacks do not stack items.
    /// </summary>
    void JewelTreeInfoListCallback(string data)
    {
        LD.EFJewelTreeInfo.Ack packet = NJson.Decode<LD.EFJewelTreeInfo.Ack>(data);
        
        foreach (LD.JewelTree item in packet.items.Values)
        {
            Singleton<GameManager>.instance.NetdataManager.SetJewelTreeInfo(item);    
        }

        for (int i = 0; i < JewelTreeRootArray.Length && i < JewelTreeDataList.Length; i++)
        {
            Util.RemoveAllChild(JewelTreeRootArray[i], false);
            Common_JewelTreeItem obj = NGUITools.AddChild(JewelTreeRootArray[i], CommonJewelTreeItem).GetComponent<Common_JewelTreeItem>();
            obj.SetJewelTreeItem((int)JewelTreeDataList[i].Index, this);
        }
        UpdateJewelInvenCount();

        Singleton<GameManager>.instance.NetdataManager.SetLocalPushJewelTree();
    }

    public override void Start()
    {
        base.Start();
        // Paired with the removal in OnDestroy so the event never calls into a destroyed panel.
        EventListener.RegistEvent(UpdateJewelInvenCount);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        EventListener.RemoveEvent(UpdateJewelInvenCount);
    }

    /// <summary>
    /// Same list refresh as AddJewelInfo but for a batch, with no spark tweens or sound; the batch
    /// keeps its order at the front of the list.
    /// </summary>
    public void AddJewelInfoList(LD.Jewel[] JewelInfoArray)
    {
        GainJewelInfoList.InsertRange(0, JewelInfoArray);

        // Five pooled rows are created only the first time; the wrap content then recycles them
        // for any list length.
        if (WrapContent.transform.childCount <= 0)
        {
            for (int i = 0; i < 5; i++)
                NGUITools.AddChild(WrapContent.gameObject, CommonJewelSimplePrefab);
            WrapContent.SortBasedOnScrollMovement();
        }
        // SetMinMaxIndex bounds scrolling to the current count; the following calls reposition and
        // rebind the pooled rows so the new front entry is visible.
        WrapContent.onInitializeItem = OnInitializeItem;
        WrapContent.SetMinMaxIndex(GainJewelInfoList.Count);
        WrapContent.UpdateChildren();
        WrapContent.ResetClipping();
        WrapContent.WrapContent();

        UpdateJewelInvenCount();
    }

    public void AddJewelInfo(LD.Jewel JewelInfo)
    {
        GainJewelInfoList.Insert(0, JewelInfo);

        if (WrapContent.transform.childCount <= 0)
        {
            for (int i = 0; i < 5; i++)
                NGUITools.AddChild(WrapContent.gameObject, CommonJewelSimplePrefab);
            WrapContent.SortBasedOnScrollMovement();
        }
        WrapContent.onInitializeItem = OnInitializeItem;
        WrapContent.SetMinMaxIndex(GainJewelInfoList.Count);
        WrapContent.UpdateChildren();
        WrapContent.ResetClipping();
        WrapContent.WrapContent();

        UpdateJewelInvenCount();

		foreach(UITweener tween in SparkBg.GetComponents<UITweener>())
		{
            tween.ResetToBeginning();
            tween.PlayForward();
		}
		foreach(UITweener tween in SparkRect.GetComponents<UITweener>())
		{
            tween.ResetToBeginning();
            tween.PlayForward();
		}
        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.GetReward]);
    }

    /// <summary>
    /// Wrap content callback; realIndex is passed through Mathf.Abs, and rows whose index is past
    /// the end of the list are hidden instead of bound.
    /// </summary>
    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (GainJewelInfoList.Count > Mathf.Abs(realIndex))
        {
            go.SetActive(true);
            go.GetComponent<Common_JewelSimple>().SetData(GainJewelInfoList[Mathf.Abs(realIndex)]);
        }
        else
            go.SetActive(false);
    }

    public override void Hide()
	{
        base.Hide();

        for (int i = 0; i < JewelTreeRootArray.Length; i++)
            JewelTreeRootArray[i].SetActive(false);

        NpcRoot.SetActive(false);
    }

    /// <summary>
    /// JewelTreeIndex is 1-based: tree 1 uses JewelTreeRootArray[0]. Each jewel in JewelInfoArray
    /// gets its own flying effect; the k-th one starts after k * 0.45 s, so with three jewels they
    /// pop at 0.45, 0.9 and 1.35 s.
    /// </summary>
    public void StartGainAnimation(int JewelTreeIndex, LD.Jewel[] JewelInfoArray)
    {
        Vector3 CurLocalPos = GainScrollGroup.transform.localPosition;
        // Only when the gain list is in its hidden position is it slid in and emptied; during an
        // already visible session new jewels are added on top.
        if (CurLocalPos.x < -230f)
        {
            GainScrollGroup.transform.localPosition = Variable.GetVector3(-236, -29, -950);
            TweenPosition.Begin(GainScrollGroup, 0.6f, Variable.GetVector3(203, -29, -950)).from = Variable.GetVector3(-236, -29, -950);
            GainJewelInfoList.Clear();
            WrapContent.SetMinMaxIndex(GainJewelInfoList.Count);
            WrapContent.UpdateChildren();
            WrapContent.ResetClipping();
            WrapContent.WrapContent();
        }

        Vector3 StartWorldPos = JewelTreeRootArray[JewelTreeIndex - 1].transform.position;
        Vector3 EndWorldPos = GainEffEndRoot.transform.position;

        UIDirectionManager.ShowGetGoldEnergyEff(base.gameObject, JewelTreeRootArray[JewelTreeIndex - 1].transform.localPosition.x, JewelTreeRootArray[JewelTreeIndex - 1].transform.localPosition.y, -700);
        int CurIndex = 0;
        foreach (LD.Jewel info in JewelInfoArray)
        {
            CurIndex++;
            GameObject GainEff = NGUITools.AddChild(GainEffEndRoot, CommonJewelTreeGainEffItem);
            GainEff.GetComponent<ExtraObjectScript>().data = info;
            UISprite JewelSprite = GainEff.transform.FindChild("JewelIcon").GetComponent<UISprite>();

            // The enchant row supplies the jewel type and shine flag for the icon; ToEndPos reads
            // the same row again from the jewel stored in ExtraObjectScript.data.
            RowDataContainer.EnchantStatus.DataSegment EnchantData = TableManager.GetEnchantStatusByID(info.idx);
            Singleton<GameManager>.instance.UIManager.SetIcon(JewelSprite, Util.GetJewelIconName(EnchantData.JewelType, EnchantData.Shine, info.superGrade));
            
            float delay = CurIndex * 0.45f;

            //Make
            GainEff.transform.position = JewelTreeRootArray[0].transform.parent.position;
            GainEff.transform.localScale = Vector3.zero;
            float MachingTime = 0.10f;
            // Each effect overshoots to a random scale of 1.6 to 2.0 in 0.1 s; ToEndPos receives
            // this value as its starting scale.
            float BiggistScaleRate = UnityEngine.Random.Range(1.6f, 2.0f);
            TweenScale.Begin(GainEff, MachingTime, Vector3.one * BiggistScaleRate).from = Vector3.zero;
            GainEff.GetComponent<TweenScale>().delay = delay;

            //Pos UP
            Vector3 PosUpEndPos = Variable.GetVector3(UnityEngine.Random.Range(-60,60), UnityEngine.Random.Range(-60,60), zDepthEff);
            // Converts both world positions into the effect's local space by setting the world
            // position and reading the local one back, then puts the effect at the tree position.
            GainEff.transform.position = StartWorldPos;
            Vector3 PosUpStartPos = GainEff.transform.localPosition;
            GainEff.transform.position = EndWorldPos;
            Vector3 endLocalPos = GainEff.transform.localPosition + new Vector3(0.0f, 0.0f, zDepthEff);
            GainEff.transform.localPosition = PosUpStartPos;
            float PosUpTime = MachingTime;
            // Unity's integer Random.Range excludes its upper bound, so the pop-up offset is
            // -30..39 in x and 30..49 in y above the tree, plus the z depth offset.
            PosUpEndPos = PosUpStartPos + Variable.GetVector3(UnityEngine.Random.Range(-30,40), UnityEngine.Random.Range(30,50), zDepthEff);
            GainEff.transform.localPosition = PosUpStartPos;
            TweenPosition.Begin(GainEff, PosUpTime, PosUpEndPos).from = PosUpStartPos;
            GainEff.GetComponent<TweenPosition>().delay = delay;

            // Fires once the delayed pop-up tween finishes; the bDestroy check skips work if the
            // panel has been destroyed while the timer was pending.
            Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((strUniqueIndex) =>
                {
                    if (bDestroy)
                        return;
                    ToEndPos(GainEff, PosUpEndPos, endLocalPos, BiggistScaleRate);
                }, "POSITION UP ANI", PosUpTime + delay, false, false);
        }
    }

    /// <summary>
    /// Shows the rare banner for shine-1 jewels, then starts the flight to the gain list. TotalTime
    /// is an integer from 150 to 329, and MoveTime maps it linearly onto 0.35 to 0.55 s: 240 gives
    /// (240 - 150) / 180 = 0.5, so 0.45 s.
    /// </summary>
    void ToEndPos(GameObject eff, Vector3 StartPos, Vector3 EndPos, float StartScale)
    {
        RowDataContainer.EnchantStatus.DataSegment EnchantData = TableManager.GetEnchantStatusByID((eff.GetComponent<ExtraObjectScript>().data as LD.Jewel).idx);
        if (EnchantData.Shine == 1)
        {
            RareJewelGainGroup.SetActive(true);
            foreach (UITweener tween in RareJewelGainGroup.GetComponents<UITweener>())
            {
                tween.ResetToBeginning();
                tween.PlayForward();
            }
        }
        float TotalTime = UnityEngine.Random.Range(150, 330);
        float MoveTime = Mathf.Lerp(0.35f, 0.55f, (TotalTime - 150) / 180);
        eff.transform.localPosition = StartPos;
        eff.GetComponent<Common_JewelTreeGainEff>().StartAni(StartPos, EndPos, MoveTime, TotalTime);
        // After MoveTime the jewel is added to the gain list and the effect object is destroyed.
        Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((strUniqueIndex) =>
                {
                    if (bDestroy)
                        return;
                    AddJewelInfo(eff.GetComponent<ExtraObjectScript>().data as LD.Jewel);
                    Destroy(eff);
                }, "ToEndPos", MoveTime, false, false);
    }

    /// <summary>
    /// Slides the gain list back to its hidden x, which makes the next StartGainAnimation clear the
    /// list and slide it in again.
    /// </summary>
    void OkClick(GameObject go)
    {
        GainScrollGroup.transform.localPosition = Variable.GetVector3(203, -29, -950);
        TweenPosition.Begin(GainScrollGroup, 0.6f, Variable.GetVector3(-236, -29, -950)).from = Variable.GetVector3(203, -29, -950);
    }

    /// <summary>
    /// Shows the account jewel count against its limit as "current / limit"; also called from the
    /// registered event.
    /// </summary>
    void UpdateJewelInvenCount()
    {
        int Limit = Singleton<GameManager>.instance.NetdataManager.GetAccLimitJewel();
        int CurCount = Singleton<GameManager>.instance.NetdataManager.GetAccJewelList().Count;
        JewelInvenButton.transform.FindChild("CountLabel").GetComponent<UILabel>().text = CurCount.ToString() + " / " + Limit.ToString();
    }

    public void ShineJewelGainInfoHide()
    {
        // Resets the banner to its tween start position and normal scale so the next replay starts
        // from the same place.
        RareJewelGainGroup.transform.localPosition = RareJewelGainGroup.GetComponent<TweenPosition>().from;
        RareJewelGainGroup.transform.localScale = Vector3.one;
        RareJewelGainGroup.SetActive(false);
    }
}
