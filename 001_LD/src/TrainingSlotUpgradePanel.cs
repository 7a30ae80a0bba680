/*
 * Shows a dialog that compares a training slot's current level with the next one and sends the
 * level-up request. Init takes the slot index from the panel data, looks up that slot's level, and
 * loads the table rows for that level and the level after it, which ShowPanel then displays.
 * SelectUpgrade checks currency before sending. The reply handler stores the new assets and level,
 * refreshes the training panel, closes this panel and resets the local training push.
 */
using UnityEngine;

public class TrainingSlotUpgradePanel : BasePanel
{
    public UILabel curLevelLabel;
    public UISprite curSlotBackground;
    public UILabel curExpLabel;
    public UILabel nextLevelLabel;
    public UISprite nextSlotBackground;
    public UILabel nextExpLabel;
    public UISprite currencyIcon;
    public UILabel currencyLabel;

    private int slotIndex = 0;
    private int slotLevel = 0;
    private RowDataContainer.Training.DataSegment curTraining = null;
    private RowDataContainer.Training.DataSegment nextTraining = null;

    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);

        // The panel data must be a boxed int holding the slot index, or this unboxing cast throws
        // InvalidCastException.
        slotIndex = (int)data;
        slotLevel = GameManager.instance.NetdataManager.GetTrainingSlotLevel(slotIndex);

        curTraining = TableManager.GetTraingByLevle(slotLevel);
        // The next-level row gives the preview values and also the price and currency type that
        // ShowPanel and SelectUpgrade use.
        nextTraining = TableManager.GetTraingByLevle(slotLevel + 1);

        ShowPanel();
    }

    private void ShowPanel()
    {
        curLevelLabel.text = TableManager.ParseUICode("Hero_UI_29", true) + slotLevel.ToString();
        // The table stores outline colour as 0–255 components, and dividing by 255 maps them to
        // 0–1, so 255 becomes 1.0 and 128 about 0.502.
        curSlotBackground.color = Variable.GetColor((float)curTraining.OutLine_R / 255.0f, (float)curTraining.OutLine_G / 255.0f, (float)curTraining.OutLine_B / 255.0f);
        curExpLabel.text = "EXP : " + curTraining.Training_EXP.ToString();

        nextLevelLabel.text = TableManager.ParseUICode("Hero_UI_30", true) + (slotLevel + 1).ToString();
        nextSlotBackground.color = Variable.GetColor((float)nextTraining.OutLine_R / 255.0f, (float)nextTraining.OutLine_G / 255.0f, (float)nextTraining.OutLine_B / 255.0f);
        nextExpLabel.text = "EXP : " + nextTraining.Training_EXP.ToString();

        GameManager.instance.UIManager.SetIcon(currencyIcon, Util.GetCurrencyIconSpriteName(nextTraining.Currency_Type));
        currencyLabel.text = nextTraining.Upgrade_Price.ToString();

        // The price turns red when the player can't afford it; SelectUpgrade checks again before
        // sending.
        if (!GameManager.instance.NetdataManager.CheckCurrency(nextTraining.Currency_Type, nextTraining.Upgrade_Price))
        {
            currencyLabel.color = Color.red;
        }
    }

    public void SelectClose()
    {
        GameManager.instance.UIManager.HidePanel(UI_PANEL.TRAINING_SLOT_UPGRADE_PANEL);
    }

    public void SelectUpgrade()
    {
        // Without enough currency no request is sent; the message offers to open the shop for that
        // currency.
        if (!GameManager.instance.NetdataManager.CheckCurrency(nextTraining.Currency_Type, nextTraining.Upgrade_Price))
        {
            GameManager.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(nextTraining.Currency_Type), Util.GetCurrencyName(nextTraining.Currency_Type) }, () => {
                Util.ShowCurrencyShop(nextTraining.Currency_Type);
            });
            return;
        }

        // The request carries only the slot index, and the reply supplies the new level and asset
        // state.
        LD.EFTrainingLvlUp.Req req = new LD.EFTrainingLvlUp.Req();
        req.slot = slotIndex;
        req.SetCallBack(SlotUpgradeAck);

        GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    public void SlotUpgradeAck(string data)
    {
        LD.EFTrainingLvlUp.Ack ack = NJson.Decode<LD.EFTrainingLvlUp.Ack>(data);
        
        NGUITools.PlaySound(GameManager.instance.UIManager.UISoundList[UISound.EnchantSound]);

        // Assets and slot level are stored before UpdateSlot so the training panel refresh happens
        // after the local data changes.
        GameManager.instance.NetdataManager.SetAssetInfo(ack.asset);
        GameManager.instance.NetdataManager.GetTrainingSlot()[slotIndex].level = ack.level;

        TrainingPanel_N trainingPanel = GameManager.instance.UIManager.GetPanel(UI_PANEL.TRAINING_PANEL).GetComponent<TrainingPanel_N>();
        trainingPanel.UpdateSlot(slotIndex);

        GameManager.instance.UIManager.HidePanel(UI_PANEL.TRAINING_SLOT_UPGRADE_PANEL);
        // This runs last, after the new slot level is stored.
        GameManager.instance.NetdataManager.SetLocalPushTraining();
    }

    public override void OnEscape()
    {
        CloseClick();
    }
}
