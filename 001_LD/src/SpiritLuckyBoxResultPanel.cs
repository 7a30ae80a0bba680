/*
 * Reveals the spirits from a shop purchase one card at a time. Init merges the spirits from the
 * purchase response and shuffles them. It then hands the response to the reward bookkeeping and
 * lays out face-down cards. A timer starts the reveal chain. ShowFrontSpirit flips the card at the
 * current index. A high-grade card waits for the spirit-get direction panel, whose hide event
 * calls SpiritGetDirectionPanelHide to advance the index. Any other card advances by timer. After
 * the last card ShowAniEnd makes the grid draggable and allows closing, and CloseClick then
 * restores the lucky box panel.
 */
using UnityEngine;
using System.Collections.Generic;
using LD;

public class SpiritLuckyBoxResultPanel : BasePanel
{
    public UIGrid Grid;
    public GameObject CommonSpiritBigPref;
    public GameObject CloseButton;

    public GameObject ShowCloseButton;

    private EFShopBuyGoods.Ack shopBuyGoodsAck;

    /// <summary>
    /// Reveal order; card i in the grid shows entry i, and curShowIndex points at the card being
    /// revealed.
    /// </summary>
    private List<LD.Spirit> spiritInfoList = new List<LD.Spirit>();
    private int curShowIndex = 0;

    /// <summary>
    /// Gates CloseClick so the panel cannot close mid-reveal.
    /// </summary>
    private bool isShowAniEnd;

    public override void Init(UI_PANEL panel, System.Object data)
    {
        base.Init(panel, data);

        ShowCloseButton.SetActive(false);

        shopBuyGoodsAck = data as LD.EFShopBuyGoods.Ack;

        spiritInfoList.AddRange(shopBuyGoodsAck.basic.spirit.ToArray());
        spiritInfoList.AddRange(shopBuyGoodsAck.gains.spirit.ToArray());

        LD.Spirit randSpirit = null;
        //순서 랜덤하게
        for (int i = 0; i < 10; i++)
        {
            // Shuffling needs at least two spirits; a pick of the same index twice is skipped, so
            // fewer than 10 swaps may happen.
            if (spiritInfoList.Count <= 1)
            {
                break;
            }

            int rand1 = Random.Range(0, spiritInfoList.Count);
            int rand2 = Random.Range(0, spiritInfoList.Count);
            if (rand1 == rand2)
            {
                continue;
            }

            randSpirit = spiritInfoList[rand1];
            spiritInfoList[rand1] = spiritInfoList[rand2];
            spiritInfoList[rand2] = randSpirit;
        }

        //정령의 경우 이미 EFShopBuyGoods.Ack 에 정보 세팅되어있어 한번 더 세팅을 방지하기 위해
        shopBuyGoodsAck.basic.spirit.Clear();
        shopBuyGoodsAck.gains.spirit.Clear();

        //정령 알림 세팅도 여기서
        Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(shopBuyGoodsAck.basic, 0, 0, SHOWMODE.SHOWMODE_SHOP, shopBuyGoodsAck.idx);
        Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(shopBuyGoodsAck.gains, 0, 0, SHOWMODE.SHOWMODE_SHOP, shopBuyGoodsAck.idx);


        // Each card is named by its index and starts face down with its back effect playing.
        for (int i = 0; i < spiritInfoList.Count; i++)
        {
            LD.Spirit spirit = spiritInfoList[i];

            Common_SpiritBig child = NGUITools.AddChild(Grid.gameObject, CommonSpiritBigPref).GetComponent<Common_SpiritBig>();
            child.transform.localScale = Vector3.one * 0.7f;
            child.gameObject.name = i.ToString();
            child.SetData(spirit);
            child.ShowFrontBack(false);
            child.ShowBackEff();
        }

        Grid.Reposition();

        curShowIndex = 0;
        // The first reveal starts 0.15 s after setup; every timer checks bDestroy so nothing runs
        // after the panel is gone.
        Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((obj) =>
        {
            if (bDestroy)
                return;

            ShowFrontSpirit(curShowIndex);
        }, "DelayShowFrontSpirit", 0.15f);

        UIEventListener.Get(CloseButton).onClick =
            (GameObject go) => { CloseClick(); };

        UIEventListener.Get(ShowCloseButton).onClick =
            (GameObject go) => { CloseClick(); };
    }

    public override void Start()
    {
        base.Start();

        // Removed in OnDestroy.
        EventListener.RegistEvent(SpiritGetDirectionPanelHide);

        //이벤트로 박스 연출 끝나고 캐릭터 획득 연출 끄면 가챠 패널 다시 보여주게

        if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.SPIRIT_LUCKY_BOX_PANEL) != null)
        {
            Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.SPIRIT_LUCKY_BOX_PANEL).GetComponent<SpiritLuckyBoxPanel>().OnReulstDirectionHideObj(false);
        }
    }


    public override void OnDestroy()
    {
        base.OnDestroy();

        EventListener.RemoveEvent(SpiritGetDirectionPanelHide);
    }


    #region 아니매이션
    /// <summary>
    /// Raised when the spirit-get direction closes; resumes the chain at the next card.
    /// </summary>
    private void SpiritGetDirectionPanelHide()
    {


        ShowFrontSpirit(++curShowIndex);
    }







    private void ShowFrontSpirit(int showIndex)
    {
        // Example: with 3 spirits, an index of 3 fails 3 < 4, so the reveal is finished.
        if (spiritInfoList.Count < showIndex + 1)
        {


            ShowAniEnd();

            return;
        }

        Common_SpiritBig spirit = Grid.GetChild(showIndex).GetComponent<Common_SpiritBig>();
        Grid.GetComponent<UICenterOnChild>().CenterOn(spirit.transform);

        float playTime = spirit.ShowFrontWithAni();

        // Example: with a play time of 1.0 s, a high-grade card opens the direction panel after
        // 0.6 s and waits for its hide event. A lower grade advances after 1.15 s.
        if (spirit.spiritData.Grade >= TableManager.GetFixCByParameter("SPIRIT_GATE_GOOD_GRADE").Value)
        {
            Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((obj) =>
            {
                if (bDestroy)
                    return;

                // The timers read curShowIndex, not showIndex, which is the same value while only
                // one reveal is pending.
                Singleton<GameManager>.instance.NetdataManager.SetSpiritInfo(spiritInfoList[curShowIndex], 0, 1, TableManager.GetGoodsByIndex(shopBuyGoodsAck.idx).Category);

                Singleton<GameManager>.instance.UIManager.ShowSpiritGetDirection(spiritInfoList[curShowIndex]);
            }, "DelayShowSpiritGetDirection", playTime * 0.6f);
        }
        else
        {
            NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.Get_Spirit]);

            Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((obj) =>
            {
                if (bDestroy)
                    return;

                // Lower-grade cards are registered without the purchase category and the chain
                // moves on directly.
                Singleton<GameManager>.instance.NetdataManager.SetSpiritInfo(spiritInfoList[curShowIndex], 0, 0, 0);

                ShowFrontSpirit(++curShowIndex);
            }, "DelayShowFrontSpirit", playTime + 0.15f);
        }
    }





    void ShowAniEnd()
    {
        isShowAniEnd = true;

        // Drag components are added only once the reveal ends, so the grid cannot be scrolled
        // while cards are still being centred.
        for (int i = 0; i < Grid.GetChildList().Count; i++)
        {
            if (Grid.GetChildList()[i].GetComponent<UIDragScrollView>() == null)
            {
                Grid.GetChildList()[i].gameObject.AddComponent<UIDragScrollView>();
            }
        }

        ShowCloseButton.SetActive(true);
    }
    #endregion

    public override void OnEscape()
    {
        base.OnEscape();

        CloseClick();
    }

    public override void CloseClick()
    {
        // Before the reveal ends, close and escape requests do nothing.
        if (isShowAniEnd)
        {
            base.CloseClick();


            if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.SPIRIT_LUCKY_BOX_PANEL) != null)
            {
                Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.SPIRIT_LUCKY_BOX_PANEL).GetComponent<SpiritLuckyBoxPanel>().OnReulstDirectionHideObj(true);
            }
        }

    }
}
