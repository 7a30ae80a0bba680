/*
 * Draws a floating nameplate over one pawn, with HP and MP bars, name, level, an attribute icon,
 * the current skill name and buff icons. SetPlayer must run after Awake to bind a pawn. It
 * subscribes AddBuff and RemoveBuff to the controller's affector events, which a later SetPlayer
 * or OnDestroy unsubscribes. LateUpdate polls the controller each frame: it re-projects the
 * position at most once per UpdateTime, refreshes the bars only when HP or MP changed, and
 * destroys this object once Player is null. Buff icons are grouped by icon name, and after each
 * change only the last buffIconMaxCount children of BuffGrid stay active.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerInfoUI : MonoBehaviour 
{
	[HideInInspector]
	public GameObject Player;
	[HideInInspector]
	public LDPlayerController ldPlayerController;
	[HideInInspector]
	public Transform PTrans;
	[HideInInspector]
	public Transform CachedTrans;
	[HideInInspector]
	public Transform MainCameraTrans;
	[HideInInspector]
	public UIPanel depthPanel;
	[HideInInspector]
	public UIWidget CachedWidget;	
	public GameObject HideRoot;
	
	public GameObject BuffRoot;
	public UIGrid BuffGrid;
	public GameObject BuffImageItem;

	[HideInInspector]
	public PositionType CurPositionType = PositionType.TYPE_TOP;
	[HideInInspector]
	public Vector3 LastPosition;
	
	/// <summary>
	/// UI-space height from the pawn's position to a point 1.5 units above its collider's
	/// half-height, recomputed in ChangePosition.
	/// </summary>
	[HideInInspector]
	public float Height;
	
	public UISlider HPSlider;
	public UISprite HPBase;
	public UISprite HPBar;
	public UISlider MPSlider;
	public UILabel NameLabel;
	public UILabel HPLabel;
	public UILabel SkillNameLabel;
	
	public UISprite LevelBackImage;
	public UILabel LevelLabel;
	public UISprite AttributeBgSprite;
	public UISprite AttributeIconSprite;
	public GameObject SkillDirectionAttackItemObj;
	public GameObject SkillDirectionBuffItemObj;

	/// <summary>
	/// Replaced in Awake by the ROW_MAX_BUFF_ICON_COUNT table value when that entry exists.
	/// </summary>
	public int buffIconMaxCount = 4;
	/// <summary>
	/// Keyed by BuffIcon name, so stat buffs sharing an icon share one IngameBuffItem.
	/// </summary>
	public Dictionary<string, IngameBuffItem> buffIconObjDic = new Dictionary<string, IngameBuffItem>();
	
	/// <summary>
	/// Skill names that already got a direction item during the current cast; cleared once the
	/// state leaves SkillCast, so each skill adds at most one item per cast.
	/// </summary>
	List<string> ltDirectionItemNames = new List<string>();

	[HideInInspector]
	public float UpdateTime;
	[HideInInspector]
	public float LastUpdateTime;
	
	/// <summary>
	/// Last HP value shown; LateUpdate compares it with the stat so the slider and label are redone
	/// only on change.
	/// </summary>
	[HideInInspector]
	public float HPValue;
	[HideInInspector]
	public float MPValue;
	
	bool mbShowName = false;
	
	/// <summary>
	/// Showing snaps the bars and level back to full alpha and removes any running TweenAlpha so a
	/// fade stops; hiding starts 4-second fades to 0. The name label toggles at once. NameLabel,
	/// HPBase and HPBar must be assigned.
	/// </summary>
	public bool bShowName 
	{
		get {return mbShowName;}
		set
		{
			mbShowName = value;
			
			NameLabel.enabled = mbShowName;
			if(mbShowName == true)
			{
				HPBase.alpha = 1.0f;
				HPBar.alpha = 1.0f;
				
				if(LevelBackImage)
					LevelBackImage.alpha = 1.0f;
				if(LevelLabel)
					LevelLabel.alpha = 1.0f;
				
				Destroy(HPBase.GetComponent<TweenAlpha>());
				Destroy(HPBar.GetComponent<TweenAlpha>());
				if(LevelBackImage)
					Destroy(LevelBackImage.GetComponent<TweenAlpha>());
				if(LevelLabel)
					Destroy(LevelLabel.GetComponent<TweenAlpha>());
			}
			else
			{
				TweenAlpha.Begin(HPBase.gameObject, 4.0f, 0.0f);
				TweenAlpha.Begin(HPBar.gameObject, 4.0f, 0.0f);
				if(LevelBackImage)
					TweenAlpha.Begin(LevelBackImage.gameObject, 4.0f, 0.0f);
				if(LevelLabel)
					TweenAlpha.Begin(LevelLabel.gameObject, 4.0f, 0.0f);
			}
		}
	}
	/// <summary>
	/// When true, or in QA builds, HPLabel is kept at full alpha instead of 0.
	/// </summary>
	public bool bShowHPPercent = false;
	/// <summary>
	/// Last pause state applied, so Update writes the widget alpha only when the state flips.
	/// </summary>
	bool bPause = false;
	
	/// <summary>
	/// Squared camera-to-pawn distance from ChangePosition, so callers of GetScreenDistance must
	/// compare it with squared thresholds.
	/// </summary>
	float screenDistance = 0.0f;

	/// <summary>
	/// Camera.main must exist here; the HP slider stays hidden until SetPlayer binds a pawn.
	/// </summary>
	void Awake()
	{
		HPSlider.gameObject.SetActive(false);
		CachedTrans = transform;
		CachedWidget = GetComponent<UIWidget>();

		MainCameraTrans = Camera.main.transform;
        // Orders buff icons by ascending remaining time; every grid child must carry
        // IngameBuffItem.
        BuffGrid.onCustomSort = (A, B) => A.GetComponent<IngameBuffItem>().BuffRemainTime.CompareTo(B.GetComponent<IngameBuffItem>().BuffRemainTime);
		
		if(TableManager.GetFixCByParameter("ROW_MAX_BUFF_ICON_COUNT") != null)
		{
			buffIconMaxCount = (int)TableManager.GetFixCByParameter("ROW_MAX_BUFF_ICON_COUNT").Value;
		}

		if(LevelUpSprite != null)
		{
			LevelUpSprite.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// GO must carry LDPawn. Handlers on any previous controller are removed first, so a rebound
	/// nameplate never reacts to the old pawn's buffs.
	/// </summary>
	public void SetPlayer(GameObject GO)
	{
		HPSlider.gameObject.SetActive(true);
		if (ldPlayerController != null)
		{
			ldPlayerController.affectorController.OnAffectorAdd -= AddBuff;
			ldPlayerController.affectorController.OnAffectorRemove -= RemoveBuff;
		}
        Player = GO;
        ldPlayerController = Player.GetComponent<LDPawn>().kLDPlayerController;
		
		// Drops icons belonging to the previous pawn before new buff events arrive.
		buffIconObjDic.Clear();
		NGUITools.RemoveAllChild(BuffRoot);
		
		// These handlers are removed in OnDestroy, and from the previous controller when SetPlayer
		// is called again, so AddBuff and RemoveBuff run once per event.
		ldPlayerController.affectorController.OnAffectorAdd += AddBuff;
		ldPlayerController.affectorController.OnAffectorRemove += RemoveBuff;
		
		PTrans = Player.transform;
		LastPosition = PTrans.position;

		NameLabel.text = ldPlayerController.GetLDPawnStat().Name;
		LevelLabel.text = ldPlayerController.GetLDPawnStat().Level.ToString();
		NameLabel.enabled = bShowName;

		// ChangePosition reads LastPosition, so it must run after LastPosition is set above.
		ChangePosition();
		SetAttribute();	
		
		// Both branches clear the text; only the alpha differs.
		if (HPLabel != null)
		{
			if(BuildVersion.ISVERSION(BuildVersion.TeamVersion.QA) == true || bShowHPPercent == true)
			{
				HPLabel.text = string.Empty;
				HPLabel.alpha = 1.0f;
			}
			else
			{
				HPLabel.text =  string.Empty;
				HPLabel.alpha = 0.0f;
			}
		}
	}
	
	/// <summary>
	/// Projects the feet and a point above the head. Example: feet at y=100 and head point at y=160
	/// give Height 60, so TOP places the widget at 160, CENTER at 130 and BOTTOM at 100. Needs a
	/// collider on Player.
	/// </summary>
	public virtual void ChangePosition()
	{
		Vector3 btm = WorldToUIPosition(LastPosition, transform, 0.0f);
		
		Vector3 ep = LastPosition;
		ep.y += Player.collider.bounds.extents.y + 1.5f;
		
		Vector3 top = WorldToUIPosition(ep, transform, 0.0f);
		
		Height = top.y - btm.y;
		
		switch(CurPositionType)
		{
			case PositionType.TYPE_NONE:
				break;
			case PositionType.TYPE_TOP:
				btm.y += Height;
				btm.z = 0.0f;
				break;
			case PositionType.TYPE_CENTER:
				btm.y += Height / 2;
				btm.z = 0.0f;
				break;
			case PositionType.TYPE_BOTTOM:
				btm.z = 0.0f;
				break;
		}

		// Overwrites the position that WorldToUIPosition moved this transform to as a side effect.
		CachedTrans.localPosition = btm;		
		
		screenDistance = (MainCameraTrans.position - LastPosition).sqrMagnitude;		
	}
	
	void SetAttribute()
	{
		// Hero == 1 selects the hero circle background; any other value selects the fellow circle.
		LDCharacterProperty kLDHero = new LDCharacterProperty(ldPlayerController.GetLDPawnStat().ClassID);
		
		if (AttributeBgSprite != null)
		{
			if (kLDHero.Hero == 1)
			{    
				Singleton<GameManager>.instance.UIManager.SetIcon(AttributeBgSprite, "icon_hero_circle");
			}
			else
			{ 
				Singleton<GameManager>.instance.UIManager.SetIcon(AttributeBgSprite, "icon_fellow_circle");
			}
		}
		
		Singleton<GameManager>.instance.UIManager.SetIcon(AttributeIconSprite, Util.GetAttributeIconName((ATTRIBUTE)kLDHero.Attribute));
	}

	/// <summary>
	/// Dims the whole widget to 0.3 alpha while the controller is paused.
	/// </summary>
	public virtual void Update()
	{
		if(Player != null && ldPlayerController != null && ldPlayerController.GetPause() != bPause)
		{
			bPause = ldPlayerController.GetPause();
			if(CachedWidget != null)
			{
                CachedWidget.alpha = bPause ? 0.3f : 1.0f;
			}
		}
	}
	
	public virtual void LateUpdate()
	{
		// Checked before PTrans or the controller are touched, so a destroyed pawn takes its
		// nameplate with it.
		if(Player == null)
		{
			Destroy(gameObject);
			return;
		}
		
		//update position if needed
		if (Time.time - LastUpdateTime > UpdateTime)
		{
			LastUpdateTime = Time.time;
			
			LastPosition = PTrans.position;
			
			ChangePosition();
		}

		//update HP if needed
		if (HPValue != ldPlayerController.GetLDPawnStat().HP)
		{
			HPValue = ldPlayerController.GetLDPawnStat().HP;
			// Slider fill is HP over max HP, for example 30 / 120 = 0.25.
			HPSlider.value = ldPlayerController.GetLDPawnStat().HP / ldPlayerController.GetLDPawnStat().GetMaxHP();
			
			if (HPLabel != null)
			{
				if(BuildVersion.ISVERSION(BuildVersion.TeamVersion.QA) == true || bShowHPPercent == true)
				{
					HPLabel.text =  string.Empty;
					HPLabel.alpha = 1.0f;
				}
				else
				{
					HPLabel.text =  string.Empty;
					HPLabel.alpha = 0.0f;
				}
				
				// When this game condition is on, the label shows attack, defence and HP as text.
				if(Singleton<GameManager>.instance.CheckCondition(GameManager.GameCondition.CONDITION_SHOW_CHARACTER_STAT))
				{
					HPLabel.text =  "Atk : " + ldPlayerController.GetLDPawnStat().GetAttackDamage() + ", Def : " + ldPlayerController.GetLDPawnStat().GetDefence() + ", HP : " + ldPlayerController.GetLDPawnStat().HP + "/" + ldPlayerController.GetLDPawnStat().GetMaxHP(); 
				}
			}
			
			// Any HP change restores full alpha on the bar and level, undoing an earlier fade-out.
			HPBase.alpha = 1.0f;
			HPBar.alpha = 1.0f;
			if(LevelBackImage)
				LevelBackImage.alpha = 1.0f;
			if(LevelLabel)
				LevelLabel.alpha = 1.0f;
		}

		//update MP if needed
		if (MPValue != ldPlayerController.GetLDPawnStat().MP)
		{
			MPValue = ldPlayerController.GetLDPawnStat().MP;
			if (MPSlider != null)
				MPSlider.value = ldPlayerController.GetLDPawnStat().MP / ldPlayerController.GetLDPawnStat().GetMaxMP();
		}
		
		// When a SkillNameLabel is assigned, the direction-item branch below never runs.
		if( SkillNameLabel != null )
		{
			if( ldPlayerController.GetCurrentState() is LDControlState_SkillCast )
			{
				LDSkillEntity activatedSkill = ( ldPlayerController.GetCurrentState() as LDControlState_SkillCast ).kActivatedSkill;
				if( activatedSkill != null )
					SkillNameLabel.text = ( ldPlayerController.GetCurrentState() as LDControlState_SkillCast ).kActivatedSkill.kProperty.SkillName; 
			}
			else if( ldPlayerController.GetCurrentState() is LDControlState_Skill )
			{
				var activatedSkill = ( ldPlayerController.GetCurrentState() as LDControlState_Skill ).kActivatedSkill;				
				if( activatedSkill != null )
					SkillNameLabel.text = ( ldPlayerController.GetCurrentState() as LDControlState_Skill ).kActivatedSkill.kProperty.SkillName; 
			}
			else
				SkillNameLabel.text = string.Empty;
		}
		
		/// 방향 선택 UI를 생성
		/// 플레이어 유닛만!!
		else if( ldPlayerController.GetLDPawnStat().TeamNumber == 1 )
		{
			if( ldPlayerController.GetCurrentState() is LDControlState_SkillCast )
			{
				LDSkillEntity activatedSkill = ( ldPlayerController.GetCurrentState() as LDControlState_SkillCast ).kActivatedSkill;				
				if( activatedSkill != null )
				{
					LDUsableSlotAgent kSlotAgent = activatedSkill.kLDAgentOwner;										
					// Continues only when CheckInstaceEffectCondition returns null or empty.
					if( kSlotAgent != null && string.IsNullOrEmpty(kSlotAgent.CheckInstaceEffectCondition()) == true )
					{
						// Find returns null when the name is absent, so this is true only for a
						// skill without an item yet.
						if( string.IsNullOrEmpty( ltDirectionItemNames.Find( ( x ) => x == kSlotAgent.kLDProperty.SkillName ) ) )
						{
							/// 자기 자신인가? 즉 버프?
							bool bOwnerOrBuff = kSlotAgent.kLDProperty.TargetClassName.Contains( "FRIEND" );

							/// attack/buff, normal, combo 구분
							AddSkillUseDirectionUI( kSlotAgent.kLDProperty.SkillName, !bOwnerOrBuff, false );
							ltDirectionItemNames.Add( kSlotAgent.kLDProperty.SkillName );
						}
					}
				}	
			}
			else
			{
				ltDirectionItemNames.Clear();
			}
		}
	}

	/// <summary>
	/// The item is kept and placed only if the chosen prefab has SkillDirectionItem; it is raised
	/// 70 units and drawn at half scale.
	/// </summary>
	public virtual void AddSkillUseDirectionUI(string skillName, bool bAttackSkill, bool bComboSkill)
	{
		GameObject obj = null;
		if (bAttackSkill == true)
		{
			obj = NGUITools.AddChild(gameObject, SkillDirectionAttackItemObj);
		}
		else
		{
			obj = NGUITools.AddChild(gameObject, SkillDirectionBuffItemObj);
		}
		
		if (obj != null && obj.GetComponent<SkillDirectionItem>() != null)
		{
			obj.transform.localPosition = Variable.GetVector3(obj.transform.localPosition.x, obj.transform.localPosition.y + 70.0f, obj.transform.localPosition.z);
			obj.transform.localScale = Vector3.one * 0.5f;
			obj.GetComponent<SkillDirectionItem>().SetSkillInfo( skillName, bComboSkill );
		}
	}
	
	/// <summary>
	/// Converts a world point to the main camera's viewport, then to the UI camera's world space,
	/// by moving uitr there and reading its localPosition, so uitr's position changes. Without a
	/// main camera it returns the zero vector.
	/// </summary>
	public static Vector3 WorldToUIPosition( Vector3 worldobject, Transform uitr, float depth = 0f )
	{
		if( Camera.main == null )	return Variable.GetVector3(0, 0, 0);
		
		Vector3 temp = Camera.main.WorldToViewportPoint(worldobject);
		uitr.position = GameManager.instance.UIManager.uiCamera.camera.ViewportToWorldPoint(temp);
		temp = uitr.localPosition;
		temp.z = depth;
		
		return temp;
	}	
	
    /// <summary>
    /// Only stat buffs whose icon is neither "0" nor empty get an icon.
    /// </summary>
    public virtual void AddBuff(Affector buff)
	{
		if((buff is LDAffector_StatBuff) == false)
            return;

        var ldBuff = buff as LDAffector_StatBuff;
        if (ldBuff.kProperty.BuffIcon == "0" || string.IsNullOrEmpty(ldBuff.kProperty.BuffIcon))  return;

		if (buffIconObjDic.ContainsKey(ldBuff.kProperty.BuffIcon) == false)
		{
            var buffItem = NGUITools.AddChild(BuffRoot, BuffImageItem).GetComponent<IngameBuffItem>();
			buffItem.transform.localScale = BuffImageItem.transform.localScale;
			Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(buffItem.IconSprite, ldBuff.kProperty.BuffIcon);
			buffItem.IconSprite.depth = HPBar.depth;
			
			buffItem.AddBuff(ldBuff);
			
			buffIconObjDic.Add(ldBuff.kProperty.BuffIcon, buffItem);
		}
		else
		{
			buffIconObjDic[ldBuff.kProperty.BuffIcon].AddBuff(ldBuff);
		}

        var trans = BuffGrid.transform;
        // Child i stays active when i > childCount - 1 - max. With 6 children and a max of 4,
        // children 2 to 5 are shown and 0 to 1 are hidden.
        for (var i = trans.childCount - 1; i >= 0; i--)
        {
            trans.GetChild(i).gameObject.SetActive(i > trans.childCount - 1 - buffIconMaxCount);
        }

        BuffGrid.repositionNow = true;

	}

    public virtual void RemoveBuff(Affector buff)
	{
		if((buff is LDAffector_StatBuff) == false)
            return;

        var ldBuff = buff as LDAffector_StatBuff;
		
		if (buffIconObjDic.ContainsKey(ldBuff.kProperty.BuffIcon) == true)
		{
			GameObject removeObj = null;
			// A false result means the item holds no more buffs, so its icon is removed from the
			// dictionary and destroyed below.
			if (buffIconObjDic[ldBuff.kProperty.BuffIcon].RemoveBuff(ldBuff) == false)
			{
				removeObj = buffIconObjDic[ldBuff.kProperty.BuffIcon].gameObject;
				buffIconObjDic.Remove(ldBuff.kProperty.BuffIcon);
			}
			
			// hideCount widens the window so the removed icon does not use a slot. With 6
			// children, a max of 4 and child 5 removed, the threshold becomes 0, so children 1 to
			// 4 are shown.
			int hideCount = 0;
			var trans = BuffGrid.transform;
			for( var i = trans.childCount - 1; i >= 0; i-- )
			{
				if (removeObj == trans.GetChild(i).gameObject)
				{
					trans.GetChild(i).gameObject.SetActive(false);
					hideCount++;
				}
				else if (i > trans.childCount - 1 - buffIconMaxCount - hideCount)
				{
					trans.GetChild(i).gameObject.SetActive(true);
				}
				else
				{
					trans.GetChild(i).gameObject.SetActive(false);
				}
			}
			
			if (removeObj != null)
			{
				// Destroy takes effect only at the end of the frame, so the icon is deactivated
				// first to hide it at once.
				removeObj.SetActive(false);
				Destroy(removeObj); 
			}

            BuffGrid.repositionNow = true;
		}
	}
	
	/// <summary>
	/// Squared distance set by ChangePosition; it stays at 0 until the first position update.
	/// </summary>
	public float GetScreenDistance()
	{
        return screenDistance;
	}
	
	/// <summary>
	/// Does nothing when HideRoot is unassigned.
	/// </summary>
	public void HideInfoUI()
	{
		if (HideRoot == null) return;
		
		HideRoot.SetActive(false);
	}
	
	public enum PositionType
	{
		TYPE_NONE,
		TYPE_TOP,
		TYPE_CENTER,
		TYPE_BOTTOM,
	}
	
	/// <summary>
	/// 레벨업, 기본 생성 UI
	/// </summary>
	public UISprite LevelUpSprite;
	/// <summary>
	///  레벨업 보여주기
	/// </summary>
	/// <returns>
	/// void
	/// </returns>
	public void ShowLevelup( )
	{		
		// LevelUpSprite is hidden in Awake; this shows it and plays the level-up sound, and
		// nothing here hides it again.
		if( LevelUpSprite != null )
		{
			LevelUpSprite.gameObject.SetActive( true );
			NGUITools.PlaySound( GameManager.instance.UIManager.UISoundList[UISound.Character_LevelUp] );
		}
	}
	
	/// <summary>
	/// Detaches from the last bound controller so its events no longer call a destroyed nameplate.
	/// </summary>
	void OnDestroy()
	{
		if( ldPlayerController != null )
		{
			ldPlayerController.affectorController.OnAffectorAdd -= AddBuff;
			ldPlayerController.affectorController.OnAffectorRemove -= RemoveBuff;
		}
	}
}
