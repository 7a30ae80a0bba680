/*
 * Normal-mode continue panel that adds nothing to the base panel's Init.
 */
using UnityEngine;
using LD;

public class NormalContinuePanel : BaseContinuePanel
{
    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);
    }
}
