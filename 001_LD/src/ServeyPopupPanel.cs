/*
 * Popup that shows the "Survey_Popup" message and button texts; OK opens the survey address from
 * UI code "Survey_2", then closes the popup.
 */
using UnityEngine;

public class ServeyPopupPanel : BasePanel
{
    public UILabel cancelButtonLabel;
    public UILabel okButtonLabel;
    public UILabel descLable;
    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);

        RowDataContainer.Message.DataSegment moneyAdDescriptionMessage = TableManager.GetMessageByCode("Survey_Popup");
        okButtonLabel.text = moneyAdDescriptionMessage.BT1_Label;
        cancelButtonLabel.text = moneyAdDescriptionMessage.BT2_Label;
        descLable.text = TextInterpretor.LDStringParser.Format(moneyAdDescriptionMessage.Message);
    }

    public void SelectOK()
    {
        // The address is opened before the popup closes.
        Application.OpenURL(TableManager.ParseUICode("Survey_2"));
        CloseClick();
    }
}
