/*
 * Placeholder row for an empty gift list: on wake it fills its description from a UI text code,
 * and its button opens the stage map panel.
 */
using UnityEngine;

public class EmptyGiftItem : MonoBehaviour
{
    public UILabel DescLabel;
    public UILabel ButtonLabel;

    void Awake()
    {
        DescLabel.text = TableManager.ParseUICode("Mail_UI_3");
    }

    public void EmptySelectBattle()
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_MAP_PANEL, null);
    }
}
