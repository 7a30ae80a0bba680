/*
 * Normal-mode fail result panel using the base panel's behaviour unchanged.
 */
using UnityEngine;
using LD;
public class NormalFailResultPanel : BaseFailResultPanel
{
    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);
    }
}
