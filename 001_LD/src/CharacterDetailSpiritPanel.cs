/*
 * Panel whose Init only forwards to BasePanel, adding nothing else.
 */
using UnityEngine;

public class CharacterDetailSpiritPanel : BasePanel
{
    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);
    }
}
