/*
 * Drives the lobby scene: on entry it hides all panels, opens either a requested panel or the main
 * panel, and hooks terrain clicks. Six scene groups (UI, main, two lucky shops, normal shop,
 * character-get direction) are switched by setters that each leave exactly one group active,
 * called directly or through the names Notify accepts. In the main group, clicking a character
 * slot focuses the camera on it and dims the other slots, and clicking terrain or entering the
 * main group again undoes this. FocusIndex is the state shared by ClickCharacter and
 * InitCharacterList, with -1 meaning no slot is focused. GetStateUsableBundles is static and lists
 * the bundles the lobby needs before it loads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class APP_STATE_LOBBY : StateBase
{
	public GameObject UIGroupObj;
	public GameObject MainGroupObj;
	public GameObject LuckShopGroupObj;
	public GameObject SpiritLuckShopGroupObj;
	public GameObject NormalShopGroupObj;
	public GameObject CharGetDirectionGroup;

	public Transform CharGetDirectionPosition = null;
	public LobbyCameraInfo CharGetDirectionCameraInfos = null;
	public Camera CharGetDirectionCamera = null;

	/// <summary>
	/// OnEnter points each entry's OnClick at TerrainClick, so clicking terrain clears the
	/// character focus.
	/// </summary>
	public List<InputObject> TerrainInputs = new List<InputObject>();
	/// <summary>
	/// One transform per character slot. Its index is shared with FocusIndex and CameraInfos, so
	/// CameraInfos needs an entry for every index used here.
	/// </summary>
	public List<Transform> CharacterPosition = new List<Transform>();
	public List<LobbyCameraInfo> CameraInfos = new List<LobbyCameraInfo>();
	public Camera MainCamera = null;
	public LobbyCameraInfo MainCameraInfo = null;

	public GameObject JewelRoot = null;
	public GameObject JewelNPC = null;
	public GameObject JewelCamera = null;

	public GameObject NomarlShopNPC = null;

	/// <summary>
	/// Index into CharacterPosition of the focused slot, or -1 when none is focused. ClickCharacter
	/// sets it, and InitCharacterList and SetMainGroup reset it to -1.
	/// </summary>
	private int FocusIndex = -1;

	/// <summary>
	/// Invoked at the end of every InitCharacterList call, after focus has been cleared.
	/// </summary>
	public Action OnInitCharacterList = null;

	public override void OnEnter(object[] ReserveParameters)
	{
		base.OnEnter(ReserveParameters);

		Singleton<BundleManager>.instance.LoadFromAllLoadedAtlasBundles();

		SetUIGroup();

		Singleton<GameManager>.instance.UIManager.HideAllPanel(true);
		Singleton<GameManager>.instance.GamedataManager.IsStateEnterCheck = true;

		// A reserved first parameter is honoured only while CheckMainQuest returns false.
		// Otherwise, or when there are no parameters, the main panel is shown and receives the
		// whole parameter array.
		if( 0 < ReserveParameters.Length && false == Singleton<GameManager>.instance.QuestManager.CheckMainQuest() )
		{
			// 장비 진화창
			if( 27 == (int)ReserveParameters[0] )
			{
				// The value 27 is not used as a panel id. It opens the character detail panel,
				// refreshes the equipment selection and switches the equipment view to its
				// evolution state.
				GameObject LobbyCharDetailPanel = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_DETAIL_PANEL, null);
				
				CharacterDetailPanel LobbyCharDetailPanelScript = LobbyCharDetailPanel.GetComponent< CharacterDetailPanel >();
				
				LobbyCharDetailPanelScript.EquipmentList.UpdateSelectObject();
				LobbyCharDetailPanelScript.Equipment.ChangeState( CharacterDetailEquipment.EquipmentInfoState.Evolution, null );
			}
			else if( 1 < ReserveParameters.Length )
			{
				// With two or more parameters, the first is cast to a UI_PANEL id and the second
				// is passed to that panel. Any further parameters are ignored.
				Singleton<GameManager>.instance.UIManager.ShowPanel((UI_PANEL)(int)ReserveParameters[0], ReserveParameters[1]);
			}
			else
			{
				Singleton<GameManager>.instance.UIManager.ShowPanel((UI_PANEL)(int)ReserveParameters[0], null);
			}
		}
		else
		{
			// 캐릭터 상세에서 장비 강화창의 카테고리를 선택했으면 메인 화면으로 돌아갈때, 강화창 카테고리를 초기화 시켜준다.
			CharacterDetailEquipmentList.LastPartsData = null;
			
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MAIN_PANEL, ReserveParameters);
		}

		Singleton<GameManager>.instance.GamedataManager.CheckAccLevelUp();

		for( int i = 0; i < TerrainInputs.Count; ++i )
		{
			// The handler is assigned rather than added, so entering the state again replaces it
			// instead of stacking it.
			TerrainInputs[i].OnClick = TerrainClick;
		}
	}

	/// <summary>
	/// Unity sends this message after a scene finishes loading. It reapplies the level quality
	/// options.
	/// </summary>
	private void OnLevelWasLoaded( int iLevelIndex )
	{
		OptionManager.ApplyLevelQualityOptions();
	}

	/// <summary>
	/// Maps a function name to one of the group setters. An unknown name does nothing.
	/// </summary>
	public override void Notify(string FuncName)
	{
		switch (FuncName)
		{
			case "SetMainGroup":
				SetMainGroup();
				break;
			case "SetUIGroup":
				SetUIGroup();
				break;
			case "SetLuckyShopGroup":
				SetLuckyShopGroup();
				break;
			case "SetSpiritLuckyShopGroup":
				SetSpiritLuckyShopGroup();
				break;
			case "SetNormalShopGroup":
				SetNormalShopGroup();
				break;
			case "SetCharGetDirectionGroup":
				SetCharGetDirectionGroup();
				break;
		}   
	}

	/// <summary>
	/// The Is* names return the group's active flag as a boxed bool, and the Get* names return the
	/// stored GameObject. IsCharGetDirection returns the group object itself rather than its flag,
	/// and an unknown name yields null.
	/// </summary>
	public override object ReturnNotify(string FuncName)
	{
		switch (FuncName)
		{
			case "IsMainGroup": return IsMainGroup();
			case "IsUIGroup": return IsUIGroup();
			case "IsLuckyShopGroup": return IsLuckyShopGroup();
			case "GetJewelRoot": return JewelRoot;
			case "GetJewelNPC": return JewelNPC;
			case "GetJewelCamera": return JewelCamera;
			case "GetNormalShopNPC": return NomarlShopNPC;
			case "IsCharGetDirection": return CharGetDirectionGroup;
		}
		
		return null;
	}

	/// <summary>
	/// Each group setter turns its own group on and the other five off. It checks activeSelf first,
	/// so SetActive runs only when the state actually changes.
	/// </summary>
	public void SetMainGroup()
	{
		if (UIGroupObj.activeSelf == true)
		{
			UIGroupObj.SetActive(false);
		}
		
		if (LuckShopGroupObj.activeSelf == true)
		{
			LuckShopGroupObj.SetActive(false);
		}
		
		if (SpiritLuckShopGroupObj.activeSelf == true)
		{
			SpiritLuckShopGroupObj.SetActive(false);
		}
		
		if (NormalShopGroupObj.activeSelf == true)
		{
			NormalShopGroupObj.SetActive(false);
		}

		if( true == CharGetDirectionGroup.activeSelf )
		{
			CharGetDirectionGroup.SetActive( false );
		}

		if (MainGroupObj.activeSelf == false)
		{
			MainGroupObj.SetActive(true);
		}

		// Entering the main group clears the focus and forces InitCharacterList to restore every
		// slot. That call also returns the main camera to its default view.
		FocusIndex = -1;

		InitCharacterList( true );

		// The input camera is read again from Camera.main once the groups are switched. SetUIGroup
		// is the only setter that leaves it unchanged.
		GetComponent<InputManager>().GameCamera = Camera.main;
	}

	public bool IsMainGroup()
	{
		return MainGroupObj.activeSelf;
	}

	public void SetUIGroup()
	{
		if (UIGroupObj.activeSelf == false)
		{
			UIGroupObj.SetActive(true);
		}
		
		if (MainGroupObj.activeSelf == true)
		{
			MainGroupObj.SetActive(false);
		}
		
		if (LuckShopGroupObj.activeSelf == true)
		{
			LuckShopGroupObj.SetActive(false);
		}
		
		if (SpiritLuckShopGroupObj.activeSelf == true)
		{
			SpiritLuckShopGroupObj.SetActive(false);
		}
		
		if (NormalShopGroupObj.activeSelf == true)
		{
			NormalShopGroupObj.SetActive(false);
		}
		
		if( true == CharGetDirectionGroup.activeSelf )
		{
			CharGetDirectionGroup.SetActive( false );
		}
	}

	public bool IsUIGroup()
	{
		return UIGroupObj.activeSelf;
	}

	public bool IsLuckyShopGroup()
	{
		return LuckShopGroupObj.activeSelf;
	}

	public void SetLuckyShopGroup()
	{
		if (UIGroupObj.activeSelf == true)
		{
			UIGroupObj.SetActive(false);
		}
		
		if (MainGroupObj.activeSelf == true)
		{
			MainGroupObj.SetActive(false);
		}
		
		if (LuckShopGroupObj.activeSelf == false)
		{
			LuckShopGroupObj.SetActive(true);
		}
		
		if (SpiritLuckShopGroupObj.activeSelf == true)
		{
			SpiritLuckShopGroupObj.SetActive(false);
		}
		
		if (NormalShopGroupObj.activeSelf == true)
		{
			NormalShopGroupObj.SetActive(false);
		}
		
		if( true == CharGetDirectionGroup.activeSelf )
		{
			CharGetDirectionGroup.SetActive( false );
		}
		
		GetComponent<InputManager>().GameCamera = Camera.main;
	}

	public void SetSpiritLuckyShopGroup()
	{
		if (UIGroupObj.activeSelf == true)
		{
			UIGroupObj.SetActive(false);
		}
		
		if (MainGroupObj.activeSelf == true)
		{
			MainGroupObj.SetActive(false);
		}
		
		if (LuckShopGroupObj.activeSelf == true)
		{
			LuckShopGroupObj.SetActive(false);
		}
		
		if (SpiritLuckShopGroupObj.activeSelf == false)
		{
			SpiritLuckShopGroupObj.SetActive(true);
		}
		
		if (NormalShopGroupObj.activeSelf == true)
		{
			NormalShopGroupObj.SetActive(false);
		}
		
		if( true == CharGetDirectionGroup.activeSelf )
		{
			CharGetDirectionGroup.SetActive( false );
		}

		GetComponent<InputManager>().GameCamera = Camera.main;
	}

	public void SetNormalShopGroup()
	{
		if (UIGroupObj.activeSelf == true)
		{
			UIGroupObj.SetActive(false);
		}
		
		if (MainGroupObj.activeSelf == true)
		{
			MainGroupObj.SetActive(false);
		}
		
		if (LuckShopGroupObj.activeSelf == true)
		{
			LuckShopGroupObj.SetActive(false);
		}
		
		if (SpiritLuckShopGroupObj.activeSelf == true)
		{
			SpiritLuckShopGroupObj.SetActive(false);
		}
		
		if (NormalShopGroupObj.activeSelf == false)
		{
			NormalShopGroupObj.SetActive(true);
		}
		
		if( true == CharGetDirectionGroup.activeSelf )
		{
			CharGetDirectionGroup.SetActive( false );
		}
		
		GetComponent<InputManager>().GameCamera = Camera.main;
	}
	
	public void SetCharGetDirectionGroup()
	{
		if (UIGroupObj.activeSelf == true )
		{
			UIGroupObj.SetActive(false);
		}
		
		if (MainGroupObj.activeSelf == true )
		{
			MainGroupObj.SetActive(false);
		}
		
		if (LuckShopGroupObj.activeSelf == true )
		{
			LuckShopGroupObj.SetActive(false);
		}
		
		if (SpiritLuckShopGroupObj.activeSelf == true )
		{
			SpiritLuckShopGroupObj.SetActive(false);
		}
		
		if (NormalShopGroupObj.activeSelf == true )
		{
			NormalShopGroupObj.SetActive(false);
		}
		
		if( false == CharGetDirectionGroup.activeSelf )
		{
			CharGetDirectionGroup.SetActive( true );
		}
		
		GetComponent<InputManager>().GameCamera = Camera.main;
	}

	/// <summary>
	/// Moves the main camera to the CameraInfos entry for slot Index, passing 0.5f as the
	/// controller's transition value along with TargetTrans and EndAction.
	/// </summary>
	public void SetFocusCamera( int Index, Transform TargetTrans = null, Action EndAction = null )
	{
		MainCamera.GetComponent< LobbyCameraController >().SetChangeCameraInfo( CameraInfos[Index], 0.5f, TargetTrans, EndAction );
	}
	
	/// <summary>
	/// This overload takes no index. It moves the character-get direction camera to its single
	/// camera info and passes 1 instead of 0.5f.
	/// </summary>
	public void SetFocusCamera( Transform TargetTrans = null, Action EndAction = null )
	{
		CharGetDirectionCamera.GetComponent< LobbyCameraController >().SetChangeCharGetDirCameraInfo( CharGetDirectionCameraInfos, 1, TargetTrans, EndAction );
	}

	/// <summary>
	/// Returns false without changing anything when GO is the slot that is already focused.
	/// Otherwise it focuses the matching slot and dims every other slot. If GO matches no slot,
	/// every slot is dimmed, FocusIndex keeps its old value, and true is still returned.
	/// </summary>
	public bool ClickCharacter(GameObject GO, Action EndAction)
	{
		if (FocusIndex != -1)
		{
			if (CharacterPosition[FocusIndex].gameObject == GO)
			{
				return false;
			}
		}

		for (int i = 0; i < CharacterPosition.Count; ++i)
		{
			if (CharacterPosition[i].gameObject == GO)
			{
				FocusIndex = i;

				Transform TargetTrans = null;

				// Searches the slot's pawns, inactive ones included, for a head locator. The first
				// one found becomes the camera target; if there is none, the camera gets a null
				// target.
				LDPawn [] lArrayDPawnScript = CharacterPosition[i].GetComponentsInChildren<LDPawn>( true );
				foreach( LDPawn lDPawnScript in lArrayDPawnScript )
				{
					if( null != lDPawnScript )
					{
						LDEFXLocator locator = lDPawnScript.kLocaleChunk.FindLocator( LDEFXAttachSlot.Attach_Head );
						
						if( null != locator )
						{
							TargetTrans = locator.transform;
							
							break;
						}
					}
				}

				SetFocusCamera( i, TargetTrans, EndAction );
			}
			else
			{
				foreach( LDPawn lDPawnScript in CharacterPosition[i].GetComponentsInChildren< LDPawn >( true ) )
				{
					// Dims the pawn and disables the collider on its parent. InitCharacterList
					// reverses both, using the swapped SetAlpha arguments.
					lDPawnScript.SetAlpha( 1, 0.3f, 0.5f );
					lDPawnScript.transform.parent.collider.enabled = false;
				}
			}
		}

		return true;
	}
	
	/// <summary>
	/// Clearing focus here is not forced, so when nothing is focused only the camera reset and the
	/// callback run.
	/// </summary>
	private void TerrainClick( GameObject go )
	{
		InitCharacterList( false );
	}

	/// <summary>
	/// Restores every slot except the focused one, because ClickCharacter never dimmed that slot.
	/// With bForceReset and no focus, all slots are restored. The camera reset and the
	/// OnInitCharacterList callback run whether or not anything was focused.
	/// </summary>
	private void InitCharacterList( bool bForceReset = false )
	{
		MainCamera.GetComponent<LobbyCameraController>().SetChangeCameraInfo(MainCameraInfo, 0.5f, null, null);

		if (FocusIndex != -1 || true == bForceReset )
		{
			for (int i = 0; i < CharacterPosition.Count; ++i)
			{
				if (FocusIndex == i)
				{
					continue;
				}

				foreach( LDPawn lDPawnScript in CharacterPosition[i].GetComponentsInChildren< LDPawn >( true ) )
				{
					lDPawnScript.SetAlpha( 0.3f, 1, 0.5f );
					lDPawnScript.transform.parent.collider.enabled = true;
				}
			}
		}

		FocusIndex = -1;

		if (OnInitCharacterList != null)
		{
			OnInitCharacterList();
		}
	}

	/// <summary>
	/// Builds the list of bundle names the lobby needs: character bundles for up to five
	/// characters, then the shared effect bundle and two atlas bundles, each added only once. When
	/// bBundleLoad is false the list stays empty.
	/// </summary>
	public static List<string> GetStateUsableBundles()
	{
		List<string> UsableBundle = new List<string>();

		if( Singleton<GameManager>.instance.bBundleLoad )
		{
			// 로비에 들어갈 캐릭터들
			int[] arrayCharacterGroupIndex = Singleton<GameManager>.instance.NetdataManager.GetAccLastTeamCharGroupArray();
			// With no saved team, the first entries of the full character group list are used
			// instead, still capped at five.
			if( 0 == arrayCharacterGroupIndex.Length )
			{
				// 팀 캐릭터가 세팅되지 않아 있으면 첫번째 캐릭터들 인덱스.
				arrayCharacterGroupIndex = Singleton<GameManager>.instance.NetdataManager.GetCharacterGroupIndexList();
				
				for( int i = 0; i < arrayCharacterGroupIndex.Length && 5 > i; ++i )
				{
					LD.Character charData = Singleton<GameManager>.instance.NetdataManager.GetCharacter(arrayCharacterGroupIndex[i]);
					
					// Characters with grade 0 are skipped, so fewer than five characters may add
					// bundles.
					if( 0 == charData.grade )
					{
						continue;
					}
					
					LDCharacterProperty Property = new LDCharacterProperty(charData.charGrp, charData.grade);
					
					GameLoadingPanel.LoadCharacterBundle(Property.ClassResource, false, UsableBundle);
				}
			}
			else
			{
				for( int i = 0; i < arrayCharacterGroupIndex.Length && 5 > i; ++i )
				{
					LD.Character charData = Singleton<GameManager>.instance.NetdataManager.GetCharacter(arrayCharacterGroupIndex[i]);
					
					if( 0 == charData.grade )
					{
						continue;
					}

					LDCharacterProperty Property = new LDCharacterProperty(charData.charGrp, charData.grade);
	
					GameLoadingPanel.LoadCharacterBundle(Property.ClassResource, false, UsableBundle);
				}
			}
			
			if (UsableBundle.Contains("Effects_Sharing") == false)
			{
				UsableBundle.Add("Effects_Sharing");
			}
			
			if (UsableBundle.Contains("Atlas_Common") == false)
			{
				UsableBundle.Add("Atlas_Common");
			}

			if (UsableBundle.Contains("Atlas_Lobby") == false)
			{
				UsableBundle.Add("Atlas_Lobby");
			}
		}

		// This runs even when bBundleLoad is false, so the UI atlas list is always reset to the
		// Common and Lobby paths.
		Singleton<GameManager>.instance.UIManager.ClearAtlasList();
		Singleton<GameManager>.instance.UIManager.AddAtlasFromPath("Atlas/Common");
		Singleton<GameManager>.instance.UIManager.AddAtlasFromPath("Atlas/Lobby");
			
		return UsableBundle;
	}
}
