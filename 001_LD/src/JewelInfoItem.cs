/*
 * Keeps a name tag pinned above a tracked object on screen and sizes and fades it by how high it
 * sits. SetPlayer binds the target and toggles the "new" and percent-event badges. After that,
 * ChangePosition runs on every LateUpdate: it converts the target's world position to UI space,
 * adds an offset chosen by CurPositionType, then scales the tag by its height or hides it when it
 * is too low.
 */
using UnityEngine;

public class JewelInfoItem : MonoBehaviour
{
	public UILabel  NameLabel;
	public UISprite BackGround;

	public GameObject		Player;
	public Transform		PTrans;
	
	public Transform CachedTrans;
	public Transform MainCameraTrans;

	[HideInInspector]
	public Vector3 LastPosition;

	public enum PositionType
	{
		TYPE_NONE,
		TYPE_TOP,
		TYPE_CENTER,
		TYPE_BOTTOM,
	}
	[HideInInspector]
	public PositionType CurPositionType = PositionType.TYPE_TOP;

	public float Height;

	// 최대 사이즈
	public float fMaxSize = 1.0f;
	// 최소 사이즈
	public float fMinSize = 0.7f;
	// 최대일때 높이
	public float fMaxHeight = 200.0f;
	// 최소일때 높이
	public float fMinHeight = 100.0f;

	public GameObject PercentEventGroup;
	public UILabel PercentEventLabel;
	public UISprite PercentEventImage;

	public GameObject NewImage;
	public UISprite NewIcon;
	public UILabel  NewLabel;

	void Awake() 
	{
		CachedTrans = this.transform;
		MainCameraTrans = Camera.main.transform;
		PercentEventLabel.text = TableManager.ParseUICode("Altar_UI_09");
	}

	/// <summary>
	/// LateUpdate runs after every Update, so the target's movement for this frame is already
	/// applied before the tag follows it.
	/// </summary>
	void LateUpdate() 
	{
		ChangePosition();
	}
	/// <summary>
	/// PTrans is null until this is called, and ChangePosition returns early until then; the call
	/// at the end places the tag at once instead of waiting a frame.
	/// </summary>
	public void SetPlayer(GameObject GO, string Name, bool bNew = false ,bool bPercentEvent = false)
	{
		Player			= GO;
		PTrans			= Player.transform;
		LastPosition	= PTrans.position;
		NameLabel.text	= Name;

		NewImage.SetActive(bNew);
		PercentEventGroup.SetActive(bPercentEvent);
		ChangePosition();
	}

	public void SetNewLabel( bool bNew, bool bPercentEvent )
	{
		NewImage.SetActive(bNew);
		PercentEventGroup.SetActive(bPercentEvent);
	}

	public virtual void ChangePosition()
	{
		if (PTrans == null)
			return;
		
		LastPosition = PTrans.position;

		Vector3 Position = PlayerInfoUI.WorldToUIPosition(LastPosition, this.transform, 0);

		// TYPE_TOP lifts the tag by the full Height and TYPE_CENTER by half of it. TYPE_BOTTOM
		// adds nothing, and each of these three flattens z to 0; TYPE_NONE keeps z from the
		// conversion.
		switch(CurPositionType)
		{
			case PositionType.TYPE_NONE:		break;
			case PositionType.TYPE_TOP:			Position.y += Height;		Position.z = 0;	break;
			case PositionType.TYPE_CENTER:		Position.y += Height/2;		Position.z = 0;	break;
			case PositionType.TYPE_BOTTOM:												Position.z = 0;	break;
		}

		CachedTrans.localPosition = Position;
		// Below fMinHeight all six widgets become fully transparent and the scale is left as it
		// was.
		if(Position.y >= fMinHeight)
		{
			NameLabel.alpha = 1.0f;
			BackGround.alpha = 1.0f;
			PercentEventLabel.alpha = 1.0f;
			PercentEventImage.alpha = 1.0f;
			NewIcon.alpha = 1.0f;
			NewLabel.alpha = 1.0f;
			// Worked example with the defaults (100 to 200, sizes 0.7 to 1.0): y = 150 gives
			// Amount 0.5 and scale 0.85. Mathf.Lerp clamps Amount to [0,1], so any y above 200
			// stays at 1.0.
			float Amount = Position.y - fMinHeight;
			Amount /= (fMaxHeight - fMinHeight);
			CachedTrans.localScale = Vector3.one * Mathf.Lerp(fMinSize, fMaxSize, Amount);
		}
		else
		{
			NameLabel.alpha = 0.0f;
			BackGround.alpha = 0.0f;
			PercentEventLabel.alpha = 0.0f;
			PercentEventImage.alpha = 0.0f;
			NewIcon.alpha = 0.0f;
			NewLabel.alpha = 0.0f;
		}
	}
}
