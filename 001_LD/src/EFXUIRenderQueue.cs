/*
 * Pushes a render queue onto every material under this object, with iRenderQueue stored as an
 * offset from 3000. After SetUIRenderQueue, Update derives that offset each frame from the nearest
 * parent UIPanel's starting queue plus PanelOverRenderQueue. SetChangeRenderQueue skips all work
 * while the value is unchanged.
 */
using UnityEngine;

public class EFXUIRenderQueue : MonoBehaviour
{
	[HideInInspector]
	protected int iApplyedQueue = int.MinValue;
	public int iRenderQueue = 0;
	public bool bAttachUI = false;
	public int PanelOverRenderQueue;
	private UIPanel ParentPanel = null;

	// Use this for initialization
	public void Start ()
	{	
		SetChangeRenderQueue(iRenderQueue);
	}

	public void SetChangeRenderQueue(int iQueue)
	{
		if(iApplyedQueue == iQueue)
			return;

		iApplyedQueue = iQueue;

		Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
		foreach(Renderer render in renderers)
		{	
			if(render == null)
				continue;

			if(render.sharedMaterials != null)
			{
				// Renderer.materials yields per-renderer material instances, so other objects
				// sharing the asset keep their queue.
				foreach(Material mat in render.materials)
				{
					mat.renderQueue = iQueue+3000;
				}
			}
		}
	}


	public void SetUIRenderQueue(int iQueue)
	{
		bAttachUI = true;
		PanelOverRenderQueue = iQueue;
	}

	void Update()
	{
		if(bAttachUI)
		{	
			if(ParentPanel == null)
				ParentPanel = NGUITools.FindInParents<UIPanel>(gameObject);
			// Example: a panel starting queue of 3000 and an over-queue of 5 give iRenderQueue 5,
			// so the materials end at 3005.
			if(ParentPanel != null && ParentPanel.startingRenderQueue-3000+PanelOverRenderQueue != iRenderQueue)
			{
				iRenderQueue = (ParentPanel.startingRenderQueue-3000+PanelOverRenderQueue);
			}
		}
		SetChangeRenderQueue(iRenderQueue);
	}
	

}
