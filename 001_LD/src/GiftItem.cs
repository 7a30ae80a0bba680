/*
 * One reusable row in the gift list. SetGift stores the mail entry and fills the title, the reward
 * description and icon, and the remaining-time label. The stored entry is then read by the other
 * handlers. IconClick previews the rewards, SelectReward claims the gift through MailManager, and
 * SelectBoxReward is handed to a selection panel as its callback for choice tickets. SetGift must
 * run before either click handler, since both read the stored entry.
 */
using UnityEngine;
using LD;

public class GiftItem : MonoBehaviour
{
    public UISprite RewardIcon;
    public UISprite TpyeIcon;
    public UILabel TitleLabel;
    public UILabel DescLabel;
    public UILabel LimitLabel;
    public UILabel RewardButtonLabel;
    public GameObject IconObj;

    /// <summary>
    /// Entry last passed to SetGift; replaced each time the wrap content recycles this row for
    /// another index.
    /// </summary>
    private EFMailBoxList.Ack.Inbox mailinfo;

	void Awake()
    {
        RewardButtonLabel.text = TableManager.ParseUICode("Mail_UI_7");
        UIEventListener.Get(IconObj).onClick = IconClick;
    }

    public void SetGift(EFMailBoxList.Ack.Inbox NewMailInfo)
    {
        mailinfo = NewMailInfo;

        //쪽지 타입 지정
        if (NewMailInfo.category == (int)Util.MAIL_TYPE.ADMIN)
        {
            TitleLabel.text = TableManager.ParseUICode(mailinfo.context);
        }
        else if (NewMailInfo.category == (int)Util.MAIL_TYPE.EVENT)
        {
            // For EVENT gifts the context is JSON holding a text code plus typed arguments, not
            // display text.
            EFMailBoxList.Ack.Msg msg = NJson.Decode<EFMailBoxList.Ack.Msg>(mailinfo.context);

            System.Collections.Generic.List<System.Object> parameterList = new System.Collections.Generic.List<System.Object>();

            // ID arguments are passed through as their raw key and STR arguments are looked up as
            // UI codes; any other argument type is dropped, which shifts the positions of later
            // arguments.
            for (int j = 0; j < msg.argv.Count; j++)
            {
                switch (msg.argv[j].type)
                {
                    case (int)Util.PARAMETER_TYPE.ID:
                        parameterList.Add(msg.argv[j].key);
                        break;

                    case (int)Util.PARAMETER_TYPE.STR:
                        parameterList.Add(TableManager.ParseUICode(msg.argv[j].key));
                        break;
                }
            }
            TitleLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode(msg.code), parameterList.ToArray());
        }
        else if(NewMailInfo.category == (int)Util.MAIL_TYPE.DM)
        {
            // DM titles come from the event manager's string lookup on the context; any unknown
            // category shows the context verbatim.
            TitleLabel.text = Singleton<GameManager>.instance.EventManager.GetString(mailinfo.context);
        }
        else
        {
            TitleLabel.text = mailinfo.context;
        }

        // With no items the description and icon are cleared, so a recycled wrap row shows nothing
        // from another gift.
        if (mailinfo.items.Count > 0)
        {
            // A single reward is described by name and count; "###,###" groups digits, so a count
            // of 12000 shows as "12,000".
            if (mailinfo.items.Count <= 1)
            {
                DescLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Mail_UI_37", false)
                                , Util.GetCurrencyName(mailinfo.items[0].type, mailinfo.items[0].value), mailinfo.items[0].count.ToString("###,###"));

                Singleton<GameManager>.instance.UIManager.SetIcon(RewardIcon, Util.GetCurrencyIconSpriteName(mailinfo.items[0].type, mailinfo.items[0].value));
            }
            else
            {
                // Two or more rewards get a generic description and a shared event icon; IconClick
                // lists them individually.
                DescLabel.text = TableManager.ParseUICode("Reward_Check_Icon_1");

                Singleton<GameManager>.instance.UIManager.SetIcon(RewardIcon, "icon_EVENT");
            }
        }
        else
        {
            DescLabel.text = string.Empty;
            RewardIcon.spriteName = string.Empty;
        }

        // The entry's date is treated as an expiry: server time is subtracted from it to get the
        // time left, which is formatted to hour precision.
        LimitLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Mail_UI_6", false)
                                , Util.ParseRemainTime(mailinfo.date - Singleton<GameManager>.instance.NetdataManager.GetServerTime(), Util.REMAINTIME_LIMIT.LIMIT_HOUR));
    }

    void IconClick(GameObject go)
    {
        // Reuses an already open preview panel rather than opening a second one, then adds each
        // reward to it in order.
        if (mailinfo.items.Count > 1)
        {
            GameObject panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ITEM_PREVIEW_PANEL);
            if (panel == null)
            {
                panel = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ITEM_PREVIEW_PANEL, null);
            }

            for (int j = 0; j < mailinfo.items.Count; j++)
            {
                panel.GetComponent<ItemPreviewPanel>().SetItemInfo(mailinfo.items[j].type, mailinfo.items[j].value, mailinfo.items[j].count, null);
            }
        }
        else if (mailinfo.items[0].type == CURRENCY_TYPE.CHARACTER_PICK_TICKET)
        {
            // With one reward, only the three gacha ticket types open a preview of their box
            // contents; a click on any other single reward does nothing.
            GameObject panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ITEM_PREVIEW_PANEL);
            if (panel == null)
            {
                panel = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ITEM_PREVIEW_PANEL, null);
            }

            panel.GetComponent<ItemPreviewPanel>().SetCharacterRandomBox(mailinfo.items[0].value);
        }
        else if (mailinfo.items[0].type == CURRENCY_TYPE.JEWEL_GACHA_TICKET)
        {
            GameObject panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ITEM_PREVIEW_PANEL);
            if (panel == null)
            {
                panel = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ITEM_PREVIEW_PANEL, null);
            }

            panel.GetComponent<ItemPreviewPanel>().SetJewelRandomBox(mailinfo.items[0].value);
        }
        else if (mailinfo.items[0].type == CURRENCY_TYPE.SPIRIT_GACHA_TICKET)
        {
            GameObject panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ITEM_PREVIEW_PANEL);
            if (panel == null)
            {
                panel = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ITEM_PREVIEW_PANEL, null);
            }

            panel.GetComponent<ItemPreviewPanel>().SetSpiritRandomBox(mailinfo.items[0].value);
        }
    }

    /// <summary>
    /// Only the first reward's type picks the branch. A choice ticket opens its selection panel
    /// instead of claiming directly.
    /// </summary>
    public void SelectReward()
    {
        if(mailinfo != null && mailinfo.items != null && mailinfo.items.Count > 0 && mailinfo.items[0].type == CURRENCY_TYPE.CHARACTER_CHOICE_TICKET)
        {
            // The panel receives the ticket value as a long and SelectBoxReward as the callback
            // that completes the claim.
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_SELECT_PANEL, new System.Object[] { (long)mailinfo.items[0].value, new System.Action<int>(SelectBoxReward), });
            return;
        }
        else if (mailinfo != null && mailinfo.items != null && mailinfo.items.Count > 0 && mailinfo.items[0].type == CURRENCY_TYPE.JEWEL_CHOICE_TICKET)
        {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.JEWEL_SELECT_PANEL, new System.Object[] { (long)mailinfo.items[0].value, new System.Action<int>(SelectBoxReward), });
            return;
        }
        else if (mailinfo != null && mailinfo.items != null && mailinfo.items.Count > 0 && mailinfo.items[0].type == CURRENCY_TYPE.SPIRIT_CHOICE_TICKET)
        {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SPIRIT_SELECT_PANEL, new System.Object[] { (long)mailinfo.items[0].value, new System.Action<int>(SelectBoxReward), });
            return;
        }
        else if (mailinfo != null && mailinfo.items != null && mailinfo.items.Count > 0)
        {
            // For plain gifts, the gacha ticket counts across all rewards are summed per kind, so
            // two jewel tickets of 3 and 2 need room for 5.
            int requireJewel = 0;
            int requireSpirit = 0;

            for (int j = 0; j < mailinfo.items.Count; j++)
            {
                if (mailinfo.items[j].type == CURRENCY_TYPE.JEWEL_GACHA_TICKET)
                {
                    requireJewel += mailinfo.items[j].count;
                }
                else if (mailinfo.items[j].type == CURRENCY_TYPE.SPIRIT_GACHA_TICKET)
                {
                    requireSpirit += mailinfo.items[j].count;
                }
            }

            // If either stash check fails, the method returns and no claim request is sent.
            if (requireJewel > 0 && !Util.CheckJewelEnoughStash(false, requireJewel))
            {
                return;
            }
            
            if (requireSpirit > 0 && !Util.CheckSpiritEnoughStash(false, requireSpirit))
            {
                return;
            }
        }

        // Claims the whole gift by index; this is also reached when the entry is null or has no
        // rewards.
        Singleton<GameManager>.instance.MailManager.RewardGift(mailinfo.idx);
    }

    /// <summary>
    /// Callback from a selection panel; sends the chosen value along with the gift index.
    /// </summary>
    void SelectBoxReward(int value)
    {
        Singleton<GameManager>.instance.MailManager.RewardGift(mailinfo.idx, value);
    }
}
