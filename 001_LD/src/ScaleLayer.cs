/// <summary>
/// A named time scale (e.g. "InGame_Projectile"); fElapsed is the scaled time run since creation,
/// starting from the warm-up time given.
/// </summary>
public class ScaleLayer : ModulateLayer
{
	public float fScale		= 1.0f;
	public float fElapsed	= 0.0f;

	public ScaleLayer(string strName, float fLayerScale, float fWarmupElapsed, bool bAffectUnityScale) : base(TimeModulator.LayerType.Layer_Scale)
	{
		strLayerName = strName;
		fScale = fLayerScale;
		fElapsed = fWarmupElapsed;
		bAffectedUnityTimeScale = bAffectUnityScale;
	}

	public override void Update(float fDeltaTime)
	{
		fElapsed += fDeltaTime * fScale;
	}
}
