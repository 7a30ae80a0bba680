/*
 * Tooltip with a title and description that either anchors to a target transform at fixed offsets
 * or detaches and snaps to the top or bottom edge of a panel. Awake caches the widget, and Init
 * must run before SetFollowObject or DetachFollowObject, because both read the side and offsets it
 * stores. The side chosen at creation decides which pointer sprite shows: LEFT uses the right-hand
 * sprites and RIGHT the left-hand ones.
 */
using UnityEngine;

public class Common_RankDescTooltip : MonoBehaviour 
{
	public UILabel titleLabel;
	public UILabel descLabel;

	public GameObject detachMoveRoot;

	public UISprite center_Left;
	public UISprite center_Right;
	public UISprite bottom_Left;
	public UISprite bottom_Right;

	/// <summary>
	/// Only LEFT and RIGHT are handled by the switches; with TOP or BOT no pointer sprite is shown.
	/// </summary>
	public enum FollowPosType { LEFT, TOP, RIGHT, BOT }
	
	[HideInInspector]public int FollowPosX;
	[HideInInspector]public int FollowPosY;

	/// <summary>
	/// Vertical offset given to detachMoveRoot when a detached tooltip is placed at the bottom
	/// edge.
	/// </summary>
	[HideInInspector]public int BotDetachDistance;
	FollowPosType createPos;

	UIWidget cachedWidget;

	void Awake()
	{ 
		cachedWidget = gameObject.GetComponent<UIWidget>();
	}

	public void Init(FollowPosType _createPos, string titleStr, string descStr, int followPosX, int followPosY, int botDetachDistance)
	{
		createPos = _createPos;

		titleLabel.text = titleStr;
		descLabel.text = descStr;

		FollowPosX = followPosX;
		FollowPosY = followPosY;
		BotDetachDistance = botDetachDistance;
	}

	public void SetFollowObject(Transform objTrs)
	{
		// Left and right share FollowPosX, and top and bottom share FollowPosY; the Update call
		// applies the anchors at once instead of waiting for the next frame.
		cachedWidget.SetAnchor(objTrs);
		cachedWidget.leftAnchor.absolute = FollowPosX;
		cachedWidget.rightAnchor.absolute = FollowPosX;
		cachedWidget.bottomAnchor.absolute = FollowPosY;
		cachedWidget.topAnchor.absolute = FollowPosY;
		cachedWidget.Update();

		center_Left.gameObject.SetActive(false);
		center_Right.gameObject.SetActive(false);
		bottom_Left.gameObject.SetActive(false);
		bottom_Right.gameObject.SetActive(false);

		detachMoveRoot.transform.localPosition = Variable.GetVector3(0, 0, 0);

		switch(createPos)
		{
			case FollowPosType.LEFT:
				center_Right.gameObject.SetActive(true);
				break;
				
			case FollowPosType.RIGHT:
				center_Left.gameObject.SetActive(true);
				break;
		}
	}
	

	/// <summary>
	/// Checks only the top anchor, since SetFollowObject sets all four anchors to the same target;
	/// it returns false before Awake has cached the widget.
	/// </summary>
	public bool IsFollowObject(Transform objTrs)
	{
		if(cachedWidget == null)
			return false;

		return (cachedWidget.topAnchor.target == objTrs);
	}
	
	/// <summary>
	/// Expects NGUI world-corner order, where [0] is bottom-left and [2] is top-right. A target
	/// above the panel centre snaps the tooltip to the top edge with a centre pointer, and one
	/// below snaps it to the bottom edge with a bottom pointer, raised by BotDetachDistance. A
	/// target exactly at centre matches neither branch, so the tooltip keeps its position and shows
	/// no pointer.
	/// </summary>
	public void DetachFollowObject(Transform objTrs, Vector3[] panelWorldCorners)
	{	
		if(IsFollowObject(objTrs) == true)
		{
			// AnchorObject 가 설정되었을때만 Detach 처리 
			cachedWidget.leftAnchor.target = null;
			cachedWidget.rightAnchor.target = null;
			cachedWidget.topAnchor.target = null;
			cachedWidget.bottomAnchor.target = null;
			cachedWidget.ResetAnchors();
			cachedWidget.UpdateAnchors();
		}

		center_Left.gameObject.SetActive(false);
		center_Right.gameObject.SetActive(false);
		bottom_Left.gameObject.SetActive(false);
		bottom_Right.gameObject.SetActive(false);

		detachMoveRoot.transform.localPosition = Variable.GetVector3(0, 0, 0);
		
		// 화면의 중앙을 기준으로 왼쪽인지 오른쪽인지.
		Vector3 centerPos = Vector3.Lerp(panelWorldCorners[0], panelWorldCorners[2], 0.5f);
				
		switch(createPos)
		{
			case FollowPosType.LEFT:
				
				if(objTrs.position.y > centerPos.y)
				{
					center_Right.gameObject.SetActive(true);
					transform.position = Variable.GetVector3(transform.position.x, panelWorldCorners[2].y, transform.position.z);
				}
				else if(objTrs.position.y < centerPos.y)
				{
					bottom_Right.gameObject.SetActive(true);
					transform.position = Variable.GetVector3(transform.position.x, panelWorldCorners[0].y, transform.position.z);
					detachMoveRoot.transform.localPosition = Variable.GetVector3(0, BotDetachDistance, 0);
				}
				
				break;
				
			case FollowPosType.RIGHT:
				
				if(objTrs.position.y > centerPos.y)
				{
					center_Left.gameObject.SetActive(true);
					transform.position = Variable.GetVector3(transform.position.x, panelWorldCorners[2].y, transform.position.z);
				}
				else if(objTrs.position.y < centerPos.y)
				{
					bottom_Left.gameObject.SetActive(true);	
					transform.position = Variable.GetVector3(transform.position.x, panelWorldCorners[0].y, transform.position.z);
					detachMoveRoot.transform.localPosition = Variable.GetVector3(0, BotDetachDistance, 0);
				}
				
				break;
		}
	}
}
