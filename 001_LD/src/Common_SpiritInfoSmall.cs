/*
 * Spirit info panel with a small card. Awake instantiates the card prefab under CommonSmallRoot
 * when the root is empty, and SetData fills the card first, then the panel text.
 */
using UnityEngine;

public class Common_SpiritInfoSmall : Common_SpiritInfo
{
    protected Common_SpiritSmall spiritSmall;
    public GameObject AutoSelectButton;

    void Awake()
    {
        Init();
    }

    public override void Init()
    {
        if (CommonSmallRoot.transform.childCount == 0)
        {
            spiritSmall = NGUITools.AddChild(CommonSmallRoot, CommonSpiritPrefab).GetComponent<Common_SpiritSmall>();
        }
    }

    public override void SetData(LD.Spirit spiritInfo)
    {
        spiritSmall.SetData(spiritInfo);
        base.SetData(spiritInfo);
    }

    /// <summary>
    /// Binds the auto-select click, replacing any earlier onClick, before filling the panel.
    /// </summary>
    public void SetData(LD.Spirit spiritInfo, UIEventListener.VoidDelegate autoSelectButtonClick)
    {
        UIEventListener.Get(AutoSelectButton).onClick = autoSelectButtonClick;
        SetData(spiritInfo);
    }
}
