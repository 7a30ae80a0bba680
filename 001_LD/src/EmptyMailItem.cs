/*
 * Placeholder row for an empty mail list: on wake it fills its description and button text from UI
 * text codes, and its button opens the find-user panel in mail mode.
 */
using UnityEngine;

public class EmptyMailItem : MonoBehaviour
{
    public UILabel DescLabel;
    public UILabel ButtonLabel;

	void Awake()
    {
        DescLabel.text = TableManager.ParseUICode("Mail_UI_8");
        ButtonLabel.text = TableManager.ParseUICode("Mail_UI_23");
    }

    public void SelectWriteMail()
    {
        FindUserPanel panel = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.FIND_USER_PANEL, null).GetComponent<FindUserPanel>();
        panel.SetType(FindUserPanel.FIND_TYPE.TYPE_MAIL);
    }
}
