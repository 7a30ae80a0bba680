/// <summary>
/// A layer that TimeModulator keeps by type and name and advances every frame. A layer marked
/// bTryToRemove is cleared and dropped by TimeModulator on its next Update.
/// </summary>
public class ModulateLayer
{
	public TimeModulator.LayerType	enLayerType;
	public string					strLayerName			= string.Empty;
	public bool						bAffectedUnityTimeScale	= false;
	public bool						bTryToRemove			= false;

	public ModulateLayer(TimeModulator.LayerType enType)
	{
		enLayerType = enType;
	}

	public virtual void Update(float fDeltaTime)
	{
	}

	/// <summary>
	/// Stops the layer: it does nothing more and goes on the next TimeModulator update.
	/// </summary>
	public virtual void Clear()
	{
		bTryToRemove = true;
	}

	public void Remove()
	{
		bTryToRemove = true;
	}
}
