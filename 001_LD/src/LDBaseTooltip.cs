/*
 * Base tooltip that places itself around a world point using its background sprite's size, while
 * subclasses fill content through SetData. Every placement starts with SetPosWpByCenter, which
 * centres the background sprite (not the root) on the point. The directional variants then shift
 * in local space by half the sprite size plus half of pointScale, and set z to -300.
 * SetPosWpByInScreen instead projects the sprite corners to screen space and shifts the tooltip
 * back inside the screen.
 */
using UnityEngine;

public class LDBaseTooltip : MonoBehaviour
{
	public GameObject panelRootGroup;
	public UISprite bgSprite;

	private	Transform	CachedTrans;

	/// <summary>
	/// Size of the object being pointed at. Half of it is added to each offset so the tooltip
	/// clears that object.
	/// </summary>
	[HideInInspector] public Vector3 pointScale = Vector3.zero;
	
	public virtual void SetData(object[] Params)
	{

	}
	
	void Awake()
	{
		CachedTrans = transform;
	}
	
	void Start()
	{

	}

	#region ========== function ==========
	public virtual void ShowSpriteRectVal()
	{
	}
	#endregion

	#region =========== position ===========
	/// <summary>
	/// Builds a local-space rect from the root position plus the sprite's offset, moved back by
	/// half the sprite size. Calling bgSprite.Update first keeps width and height current. Example:
	/// root at (100,50), a 200×80 sprite and zero offset give left 0 and y 10.
	/// </summary>
	public virtual Rect GetToolTipRect()
	{
		bgSprite.Update();
		
		float left = CachedTrans.localPosition.x - bgSprite.width / 2f + bgSprite.transform.localPosition.x;
		float top = CachedTrans.localPosition.y - bgSprite.height/ 2f + bgSprite.transform.localPosition.y;

		Rect spriteRect = new Rect(left, top, bgSprite.width, bgSprite.height);
		
		return spriteRect;
	}

	/// <summary>
	/// Projects all four sprite corners through the UI camera and returns false as soon as one lies
	/// outside the screen.
	/// </summary>
	public virtual bool IsInScreen()
	{
		Vector2[] checkPos = new Vector2[4];
		Vector3[] corners = bgSprite.worldCorners;
		for (int i = 0; i < 4; i++) {
			checkPos[i] = Singleton<GameManager>.instance.UIManager.uiCamera.camera.WorldToScreenPoint(corners[i]);
		}
		for (int i = 0; i < 4; i++) {
			if (checkPos[i].x < 0 || checkPos[i].x > Screen.width || checkPos[i].y < 0 || checkPos[i].y > Screen.height) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The root is moved to the point, then pulled back by the sprite's local offset, so the
	/// sprite's centre sits on worldPos.
	/// </summary>
	public virtual void SetPosWpByCenter(Vector3 worldPos)
	{
		bgSprite.Update();
		
		CachedTrans.position = worldPos;
		CachedTrans.localPosition -= bgSprite.transform.localPosition;
	}

	/// <summary>
	/// Corner 0 is the lower-left and corner 2 the upper-right. The overflow past each edge becomes
	/// a screen shift; a right or top overflow overrides a left or bottom one. Example: lower-left
	/// x -30 sets ox -30, and subtracting it moves right by 30. The centre of the shifted corners
	/// is then turned back into a world point, set 10 units nearer in z, and re-centred.
	/// </summary>
	public virtual void SetPosWpByInScreen(Vector3 worldPos)
	{
		SetPosWpByCenter(worldPos);

		Vector2[] checkPos = new Vector2[4];
		Vector3[] corners = bgSprite.worldCorners;
		for (int i = 0; i < 4; i++) {
			checkPos[i] = Singleton<GameManager>.instance.UIManager.uiCamera.camera.WorldToScreenPoint(corners[i]);
		}

		float ox = 0;
		float oy = 0;
		if (checkPos[0].x < 0) {
			ox = checkPos[0].x;
		}
		if (checkPos[0].y < 0) {
			oy = checkPos[0].y;
		}
		if (checkPos[2].x > Screen.width) {
			ox = checkPos[2].x - Screen.width;
		}
		if (checkPos[2].y > Screen.height) {
			oy = checkPos[2].y - Screen.height;
		}
		for (int i = 0; i < 4; i++) {
			checkPos[i].x -= ox;
			checkPos[i].y -= oy;
		}

		Vector2 viewport = Vector2.Lerp(checkPos[0], checkPos[2], 0.5f);
		Vector3 worldPoint = Singleton<GameManager>.instance.UIManager.uiCamera.camera.ScreenToWorldPoint(Variable.GetVector3(viewport.x, viewport.y, 0));
		worldPoint.z = worldPos.z - 10.0f;
		
		SetPosWpByCenter(worldPoint);
	}
	
	public virtual void SetPosWpByTop(Vector3 worldPos)
	{
		SetPosWpByCenter(worldPos);
		// Example: sprite height 80 and pointScale.y 40 move the tooltip up by 60.
		CachedTrans.localPosition += Variable.GetVector3(0, GetToolTipRect().height / 2 + pointScale.y / 2, -300);
	}
	
	public virtual void SetPosWpByRight(Vector3 worldPos)
	{
		SetPosWpByCenter(worldPos);
		CachedTrans.localPosition += Variable.GetVector3(GetToolTipRect().width / 2 + pointScale.x / 2, 0, -300);
	}
	
	public virtual void SetPosWpByBot(Vector3 worldPos)
	{
		SetPosWpByCenter(worldPos);
		CachedTrans.localPosition += Variable.GetVector3(0, -(GetToolTipRect().height / 2 + pointScale.y / 2), -300);
	}
	
	public virtual void SetPosWpByLeft(Vector3 worldPos)
	{
		SetPosWpByCenter(worldPos);
		CachedTrans.localPosition += Variable.GetVector3(-(GetToolTipRect().width / 2 + pointScale.x / 2), 0, -300);
	}

	/// <summary>
	/// The centred placement is overwritten: the local position becomes rc's centre, and worldPos
	/// has no effect on the result.
	/// </summary>
	public virtual void SetPosWpByRect(Vector3 worldPos, Rect rc)
	{
		SetPosWpByCenter(worldPos);
		CachedTrans.localPosition = Variable.GetVector3(rc.center.x, rc.center.y, -300);
	}
	
	/// <summary>
	/// The corner variants combine the horizontal and vertical offsets of the side variants.
	/// </summary>
	public virtual void SetPosWpByLT(Vector3 worldPos)
	{
		SetPosWpByCenter(worldPos);
		CachedTrans.localPosition += Variable.GetVector3(-(GetToolTipRect().width / 2 + pointScale.x / 2),
		                                               GetToolTipRect().height / 2 + pointScale.y / 2, -300);
	}
	
	public virtual void SetPosWpByRT(Vector3 worldPos)
	{
		SetPosWpByCenter(worldPos);
		CachedTrans.localPosition += Variable.GetVector3(GetToolTipRect().width / 2 + pointScale.x / 2,
		                                                GetToolTipRect().height / 2 + pointScale.y / 2, -300);
	}
	
	public virtual void SetPosWpByLB(Vector3 worldPos)
	{
		SetPosWpByCenter(worldPos);
		CachedTrans.localPosition += Variable.GetVector3(-(GetToolTipRect().width / 2 + pointScale.x / 2),
		                                                -(GetToolTipRect().height / 2 + pointScale.y / 2), -300);
	}
	
	public virtual void SetPosWpByRB(Vector3 worldPos)
	{
		SetPosWpByCenter(worldPos);
		CachedTrans.localPosition += Variable.GetVector3(GetToolTipRect().width / 2 + pointScale.x / 2,
		                                                -(GetToolTipRect().height / 2 + pointScale.y / 2), -300);
	}
	#endregion

	#region =========== depth ===========
	/// <summary>
	/// Depth is set on panelRootGroup's UIPanel, which decides its draw order against other panels.
	/// </summary>
	public void SetPanelDepth(int depth)
	{
		panelRootGroup.GetComponent<UIPanel>().depth = depth;
	}
	#endregion
}
