/// <summary>
/// Spirit info panel that also shows a large card. Init runs from Awake and instantiates the card
/// prefab under CommonSmallRoot at 0.6 scale, but only when the root has no child yet. SetData and
/// SetEmptySpirit update the card first, then the panel text.
/// </summary>
public class Common_SpiritInfoBig : Common_SpiritInfo
{
    public Common_SpiritBig spiritBig;

    void Awake()
    {
        Init();
    }

    public override void Init()
    {
        if (CommonSmallRoot.transform.childCount == 0)
        {
            spiritBig = NGUITools.AddChild(CommonSmallRoot, CommonSpiritPrefab).GetComponent<Common_SpiritBig>();
            spiritBig.transform.localScale = Variable.GetVector3(0.6f, 0.6f, 0.6f);
        }
    }

    public override void SetEmptySpirit()
    {
        base.SetEmptySpirit();
        spiritBig.SetEmptySpirit();
    }

    public override void SetData(LD.Spirit spiritInfo)
    {
        spiritBig.SetData(spiritInfo);
        base.SetData(spiritInfo);
    }
}
