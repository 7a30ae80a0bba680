/*
 * Drives one item on a carousel that turns around its parent's y axis. SetItem loads the icon
 * prefab for a shop category, places it fRadius out along local z, and wires its animation events
 * and click input. Rotate sets a target yaw, which Update eases toward over fRotateTime in the
 * requested direction, wrapping across 0/360 degrees. Index 0 is the focused slot, and entering or
 * leaving it tweens the scale and tilt. Hide fades the _TintColor alpha of every child material
 * and then deactivates the item; Show restores it. Open starts the summon animation, whose events
 * spawn an effect and finally open the result panel with the purchase reply stored by Open.
 */
using UnityEngine;

public class JewelItemRoot : MonoBehaviour 
{
	public int RealIndex;

	float StartTime;
	public float fRotateTime = 0.5f;

	private int mCurrentIndex;

	public float fFocusSize = 0.8f;
	public float fDefaultSize = 0.7f;
	public float fFocusRot = -25;
	public float fDefaultRot;

	/// <summary>
	/// Assigning 0 focuses the item: the Animator gets bSelect and the model tweens over 0.5 s to
	/// fFocusSize and fFocusRot tilt. Any other index returns it to fDefaultSize and fDefaultRot.
	/// The setter needs animator and ItemObj, so it can only be used after SetItem.
	/// </summary>
	public int CurrentIndex 
	{
		get { return mCurrentIndex;	}
		set
		{
			mCurrentIndex = value;

			if (value == 0)
			{
				animator.SetBool("bSelect", true);

				TweenScale.Begin(ItemObj, 0.5f, Vector3.one * fFocusSize);
				TweenRotation.Begin(ItemObj, 0.5f, Quaternion.Euler(Variable.GetVector3(fFocusRot, 0, 0))).quaternionLerp = true;
			}
			else
			{
				animator.SetBool("bSelect", false);

				TweenScale.Begin(ItemObj, 0.5f, Vector3.one * fDefaultSize);
				TweenRotation.Begin(ItemObj, 0.5f, Quaternion.Euler(Variable.GetVector3(fDefaultRot, 0, 0))).quaternionLerp = true;
			}
		}
	}

	public GameObject ItemObj;

	float fRotateY;

	public void SetItem(float fRadius, int Index, float _fRotateY, RowDataContainer.ShopCategory.DataSegment Data)
	{
		fRotateY  = _fRotateY;
		// Old and target yaw start equal, so Update runs no rotation until Rotate is called.
		fOldRotateY = _fRotateY;
		
		// Only the first goods entry of the category picks the icon; the prefab is loaded from
		// "UI/Shop/" plus its Icon name.
		RowDataContainer.Goods.DataSegment Goods = TableManager.GetGoodsByCategory(Data.Category_Type)[0];
		
		ItemObj = Instantiate(Resources.Load("UI/Shop/" + Goods.Icon)) as GameObject;
		ItemObj.transform.parent = this.transform;
		ItemObj.transform.localPosition = Variable.GetVector3(0, 0, fRadius);
		ItemObj.transform.localScale = Vector3.one * fDefaultSize;
		ItemObj.transform.localEulerAngles = Vector3.zero;
		
		// The prefab must carry AnimationEventCall and Animator components; the animation events
		// it raises come back through AnimationEventCallFunc.
		ItemObj.GetComponent<AnimationEventCall>().CallBack = AnimationEventCallFunc;
		ItemObj.AddComponent<InputObject>().OnClick = ItemOnClick;
		
		vEuler = ItemObj.transform.localEulerAngles;
		
		animator = ItemObj.GetComponent<Animator>();

		// This is assigned last because the CurrentIndex setter uses the animator fetched just
		// above.
		RealIndex = CurrentIndex = Index;
	}

	void ItemOnClick(GameObject go)
	{
		if (OnClick != null)
			OnClick(gameObject);
	}

	public void SetNewLabel(bool bShow)
	{

	}

	public GameObject SummonStartEffect;
	public GameObject SummonBombEffect;

	private LD.EFShopBuyGoods.Ack BuyAck;

	public void AnimationEventCallFunc(string EventName)
	{
		switch(EventName)
		{
		case "Summon_Bomb":
			// 폭발 이펙트 나와라
			NGUITools.AddChild(ItemObj, SummonBombEffect);
			break;
		
		case "Summon_End":
			gameObject.SetActive(false);
			// The input block is removed before the result panel opens, and BuyAck here is the
			// reply stored by the last Open call.
			Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.INPUT_BLOCK_PANEL);
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.LUCKY_BOX_RESULT_PANEL, BuyAck);
			break;
		}
	}

	public System.Action<GameObject> OnClick;

	int Direction = 1;

	float fOldRotateY;
	/// <summary>
	/// Direction 1 turns toward larger angles and any other value turns toward smaller ones. The
	/// start yaw is read from the transform, so an interrupted turn resumes from where it stopped.
	/// </summary>
	public void Rotate(int _Index, float fNewRotateY, int iDirection = 1)
	{
		Direction = iDirection;
		
		CurrentIndex= _Index;

		fRotateY	= fNewRotateY;

		fOldRotateY = transform.localEulerAngles.y;

		// realtimeSinceStartup ignores Time.timeScale, so the turn and the fade still run when the
		// game is paused.
		StartTime = Time.realtimeSinceStartup;
	}

	float HideStartTime;
	float fHideTime;
	bool bHideAnimation = false;
	public void Hide(float HideTime)
	{
		bHideAnimation	= true;
		fHideTime		= HideTime;
		HideStartTime	= Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Cancels a running fade, resets every tint alpha to 1 and reapplies the same focus or default
	/// tween as the CurrentIndex setter.
	/// </summary>
	public void Show()
	{
		bHideAnimation = false;

		foreach (Renderer renderer in ItemObj.GetComponentsInChildren<Renderer>(true))
		{
			if (renderer.materials == null)
				continue;

			foreach (Material material in renderer.materials)
			{
				Color color = material.GetColor("_TintColor");
				color.a = 1;
				material.SetColor("_TintColor", color);
			}
		}
		
		gameObject.SetActive(true);

		if (CurrentIndex == 0)
		{
			animator.SetBool("bSelect", true);

			TweenScale.Begin(ItemObj, 0.5f, Vector3.one * fFocusSize);
			TweenRotation.Begin(ItemObj, 0.5f, Quaternion.Euler(Variable.GetVector3(fFocusRot, 0, 0))).quaternionLerp = true;
			
		}
		else
		{
			animator.SetBool("bSelect", false);

			TweenScale.Begin(ItemObj, 0.5f, Vector3.one * fDefaultSize);
			TweenRotation.Begin(ItemObj, 0.5f, Quaternion.Euler(Variable.GetVector3(fDefaultRot, 0, 0))).quaternionLerp = true;
		}
	}

	Animator animator;

	public void Open(int Count, LD.EFShopBuyGoods.Ack _BuyAck)
	{
		BuyAck = _BuyAck;

		animator.SetBool("bSelect", false);

		NGUITools.AddChild(ItemObj, SummonStartEffect);

		// A Count of 1 sets bOnce; every other count sets bTenth.
		if (Count == 1)
		{
			animator.SetBool("bOnce", true);
		}
		else
		{
			animator.SetBool("bTenth", true);
		}
	}

	Vector3 vEuler;

	void Update()
	{
		if (bHideAnimation)
		{
			if (Time.realtimeSinceStartup - HideStartTime <= fHideTime)
			{
				foreach (Renderer renderer in ItemObj.GetComponentsInChildren<Renderer>(true))
				{
					if (renderer.materials == null)
						continue;

					foreach (Material material in renderer.materials)
					{
						Color color = material.GetColor("_TintColor");
						// Alpha is the fraction of fade time left: with fHideTime 1 and 0.25 s
						// elapsed it is 0.75.
						color.a = (fHideTime - (Time.realtimeSinceStartup - HideStartTime))/fHideTime;
						material.SetColor("_TintColor", color);
					}
				}
			}
			else
			{
				foreach (Renderer renderer in ItemObj.GetComponentsInChildren<Renderer>(true))
				{
					if (renderer.materials == null)
						continue;

					foreach (Material material in renderer.materials)
					{
						Color color = material.GetColor("_TintColor");
						color.a = 0;
						material.SetColor("_TintColor", color);
					}
				}
				bHideAnimation = false;
				// Deactivating stops Update, so the fade loop ends here.
				gameObject.SetActive(false);
			}
		}

		// A turn is in progress while the old and target yaw differ; the final branch makes them
		// equal.
		if (fOldRotateY != fRotateY)	// 회전이 되는 경우
		{
			if(Time.realtimeSinceStartup - StartTime <= fRotateTime)
			{
				float fRotateAmount = 0;
				
				if(Direction == 1)
				{
					if(fOldRotateY > fRotateY)	// 0도를 넘어야 할때
					{
						// Example: old 350, target 10 gives a 20-degree span; at 0.375 of 0.5 s
						// that is 15 degrees, and 365 is wrapped below to 5.
						fRotateAmount = (fRotateY + 360 - fOldRotateY) * (Time.realtimeSinceStartup - StartTime) / fRotateTime;	// 회전해야할 각도
					}
					else						// 그냥 회전해야 할때 
					{
						fRotateAmount = (fRotateY - fOldRotateY) * (Time.realtimeSinceStartup - StartTime) / fRotateTime;
					}
				}
				else
				{
					if(fOldRotateY < fRotateY)	
					{
						// Example: old 10, target 350 gives 20 degrees, negated; at 0.75 of the
						// time that is -15, and -5 is wrapped below to 355.
						fRotateAmount = (fOldRotateY + 360 - fRotateY) * (Time.realtimeSinceStartup - StartTime) / fRotateTime;	// 회전해야할 각도
					}
					else						
					{
						fRotateAmount = (fOldRotateY - fRotateY) * (Time.realtimeSinceStartup - StartTime) / fRotateTime;	
					}
					fRotateAmount *= -1;
				}

				if(fOldRotateY + fRotateAmount > 360)
				{
					vEuler.y = fOldRotateY + fRotateAmount - 360;
				}
				else if(fOldRotateY + fRotateAmount < 0)
				{
					vEuler.y = 360 + (fOldRotateY + fRotateAmount);
				}
				else
				{
					vEuler.y = fOldRotateY + fRotateAmount;
				}
								
				transform.localRotation = Quaternion.Euler(vEuler);
			}
			else
			{
				// Once fRotateTime has passed, the item snaps exactly to the target and the turn
				// ends.
				vEuler.y = fRotateY;
				fOldRotateY = fRotateY;
				transform.localRotation = Quaternion.Euler(vEuler);
			}
		}
	}
}
