/*
 * Plays the scripted intro. Pawns and links start hidden while the intro clips run, the battle
 * begins after the intro_sc004 clip and a white fade, and clearing the game fades to black and
 * plays the ending clips. GameInit builds the tutorial party straight from intro table data,
 * grouping characters by table position and placing each group at a fixed formation slot.
 * EndAnimation, the animation object's end callback, drives both the start and the end
 * transitions.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JsonFx.Json;

public class IntroGame : GameBase
{
	public IntroAnimation IntroAnimationObject;

	public override void Start()
	{
		EventListener.RegistEvent(GetRemainHpByPlayerList);
		// Builds the party and links first, so Start can hide them until GameStart shows them.
		GameInit();
		foreach (LDPlayerController iter in teamController.PlayerList)
		{
			iter.GetPossessePawn().gameObject.SetActive(false);
		}

		foreach (LinkGroup iter in UseLinkList)
		{
			iter.gameObject.SetActive(false);
		}			

        IntroAnimationInit();
		ClearBundle();
    }

    /// <summary>
    /// Loads the intro prefab, plays its first clip and routes clip-end notifications to
    /// EndAnimation.
    /// </summary>
    private void IntroAnimationInit()
    {
		IntroAnimationObject = LDResourceManager.LoadBundlePrefab("intro/intro_direct").GetComponent<IntroAnimation>();
		PlayAnimation("intro_sc001");
		IntroAnimationObject.endAnimationCallBack = EndAnimation;
    }

    /// <summary>
    /// Only two clip names are handled: intro_sc004 starts the game after a 0.5 s white fade, and
    /// intro_esc004 opens the intro end panel. Any other clip end is ignored.
    /// </summary>
    public void EndAnimation(string AnimationName)
    {
		if( "intro_sc004" == AnimationName )
		{
			// 시작 UI 표시
			var BaseGameUI = ((Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.BASE_GAME_PANEL)).GetComponent<BaseGamePanel>());
			var introUI	   = BaseGameUI.baseInGameUI as IntroInGameUI;

			var TweenAlpha = introUI.FadeInOut(Color.white, 0.5f);
			TweenAlpha.onFinished.Add(new EventDelegate(()=>{DelayGameStart(introUI);}));
		}
        else if( "intro_esc004" == AnimationName )
        {
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.INTRO_END_PANEL);
        }
    }
    /// <summary>
    /// 딜레이 후 게임 시작 
    /// </summary>
	private void DelayGameStart(IntroInGameUI introInGameUI)
	{
		// Hides the intro animation before showing the start UI and starting play.
		IntroAnimationObject.gameObject.SetActive(false);
		introInGameUI.SetStartUI();
		GameStart();
	}

	private void PlayAnimation(string animationName)
	{
		// Reactivates the animation object before each clip, since DelayGameStart hides it.
		IntroAnimationObject.gameObject.SetActive(true);
		IntroAnimationObject.animation.Play(animationName);
	}

    /// <summary>
    /// 게임의 시작 입니다. (캐릭터들을 활동상태로 변경후 다음 링크로 넘어갑니다.)
    /// </summary>
	public override void GameStart()
	{
        teamController.bStartLink = true;
        teamController.Init();
        UpdateAutoSkill();
        NextLink();


		// The pawns and links hidden in Start become visible only now.
		foreach (LDPlayerController iter in teamController.PlayerList)
		{
			iter.GetPossessePawn().gameObject.SetActive(true);
		}

		foreach (LinkGroup iter in UseLinkList)
		{
			iter.gameObject.SetActive(true);
		}			

    }
	/// <summary>
	/// Replaces the base setup. It calls InitLink, then creates each intro character with its data,
	/// stats, skills and auras and adds it to the team. Finally it sets the team-wipe handler and
	/// picks the start camera by which start point was found.
	/// </summary>
	public override void GameInit()
	{
		InitLink();//Link 값 초기화

		#region 랜덤으로 좌측 우측 가운데 결정 하기 
		// Holds the distinct table positions in descending order, each new one inserted before the
		// first smaller value. For example, positions 1, 3, 2, 3 give [3, 2, 1], with two
		// characters under 3.
		List<int> RandomList = new List<int>();
		Dictionary<int, List<LDCharacterProperty> > dicPosition = new Dictionary<int, List<LDCharacterProperty>>();

		foreach (var kLocalTable in TableManager.GetTutorialIntroChaDatasArray())
		{
			LDCharacterProperty kTempPawnProperty = new LDCharacterProperty(kLocalTable.classid);
			if (!dicPosition.ContainsKey(kTempPawnProperty.Position))
			{
				dicPosition.Add(kTempPawnProperty.Position, new List<LDCharacterProperty>());
				bool bAdd = false;
				for (int i = 0; i < RandomList.Count; i++)
				{
					if (RandomList[i] < kTempPawnProperty.Position)
					{
						RandomList.Insert(i, kTempPawnProperty.Position);
						bAdd = true;
						break;
					}
				}
				if (!bAdd)
				{
					RandomList.Add(kTempPawnProperty.Position);
				}
			}
			dicPosition[kTempPawnProperty.Position].Add(kTempPawnProperty);
		}

		// The start point is the StartLink1 child; if it is missing, the first child is used and a
		// crash log entry and a warning are written.
		Transform LinkPosition = StartLink.transform.FindChild("StartLink1");
		if (LinkPosition == null)
		{
			LinkPosition = StartLink.transform.GetChild(0);

			Util.AddCrashLog("IntroGame.cs StartLine Find Fail : " + UseLinkList[0].gameObject.name);
			Debug.LogWarning("StartLine Find Fail : " + UseLinkList[0].gameObject.name);
		}
		for (int Link = 0; Link < RandomList.Count; ++Link)
		{
			int PositionGroup = RandomList[Link];
			int TablePosition = 0;
			// The first three groups in descending order always land on formation slots 3, 2 and
			// 1, whatever their own position; later groups keep their own position. For example,
			// RandomList [5, 2] puts group 5 at slot 3 and group 2 at slot 2.
			switch (Link)
			{
				case 0:
					if (RandomList[Link] != 3)
						TablePosition = 3;
					else
						TablePosition = RandomList[Link];

					break;
				case 1:
					if (RandomList[Link] != 2)
						TablePosition = 2;
					else
						TablePosition = RandomList[Link];
					break;
				case 2:
					if (RandomList[Link] != 1)
						TablePosition = 1;
					else
						TablePosition = RandomList[Link];
					break;
				default:
					TablePosition = RandomList[Link];
					break;
			}

			for (int iPlayer = 0; iPlayer < dicPosition[PositionGroup].Count; iPlayer++)
			{
				var LocalTableData = TableManager.GetTutorialIntroChaDataByClassID(dicPosition[PositionGroup][iPlayer].ClassID);
				LD.Character kCharacterData = new LD.Character();
				kCharacterData.charGrp = dicPosition[PositionGroup][iPlayer].Evolution_Group_Index;
				kCharacterData.grade = dicPosition[PositionGroup][iPlayer].Evolution_Grade;
				kCharacterData.level = LocalTableData.level;

				// Creates gear entries for parts PART_WEAPON to PART_MAX.
				for (int EquipIndex = PART_TYPE.PART_WEAPON; EquipIndex <= PART_TYPE.PART_MAX; EquipIndex++)
				{
					LD.Character.Equip kEquip = new LD.Character.Equip();
					kEquip.grade = LocalTableData.PartsLevel;
					kEquip.level = LocalTableData.PartsEnchant;

					// Items are keyed by the part number as a string.
					kCharacterData.items.Add(EquipIndex.ToString(), kEquip);
				}
				Singleton<GameManager>.instance.NetdataManager.SetCharacter(kCharacterData);

				GameObject kPlayer = CharacterGenerator.GenerateCharacter(dicPosition[PositionGroup][iPlayer], null);

				// The agent stays off while the pawn is placed by assigning transform.position
				// directly, and is re-enabled after possession.
				kPlayer.GetComponent<NavMeshAgent>().enabled = false;
				// Offset from the start point for member iPlayer of a group this size at the
				// chosen slot; it is also stored as DefaultPosition.
				Vector3 Position = GetPosition(TablePosition, iPlayer, dicPosition[PositionGroup].Count);
				Vector3 EffectPosition = LinkPosition.transform.position;
				kPlayer.transform.position = EffectPosition + Position;

				LDPlayerController kPlayerController = null;
				kPlayerController = new LDPlayerController();
				kPlayerController.skillController = new LDSkillController();
				kPlayerController.skillController.Initialize(kPlayerController);
				kPlayerController.affectorController = new LDAffectorsController();
				kPlayerController.affectorController.Initialize(kPlayerController);

				kPlayerController.SetLDPawnStat(CharacterGenerator.GenerateStatInfo(dicPosition[PositionGroup][iPlayer], kCharacterData));

                // Slots are numbered in registration order: Skill1 is always slot 0 and starts as
                // the normal attack.
                int kSlotIndex = 0;

				kPlayerController.OnUseSkillEnd += UseSkillEnd;

                var NormalSkillID = LocalTableData.Skill1;
                var iLevel = LocalTableData.SkillLevel1;
				LDSkillProperty kNormalProperty = new LDSkillProperty(NormalSkillID, iLevel);

				LDUsableSlotAgent kUsableSlotNormal = kPlayerController.skillController.RegisterEntity(kSlotIndex, System.Type.GetType(Util.GetTypeName(kNormalProperty.TypeClassName)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;

                kPlayerController.NormalAttackSlotIndex = kSlotIndex;

                kUsableSlotNormal.SetProperty(kNormalProperty);
				kSlotIndex++;
				// Skill2 and Skill3 are optional, with 0 meaning none. Either one takes over
				// NormalAttackSlotIndex if it is a normal-attack type, and Skill3 wins when both
				// are.
				if (LocalTableData.Skill2 != 0)
				{
					LDSkillProperty skillProperty = new LDSkillProperty(LocalTableData.Skill2, LocalTableData.SkillLevel2);
					LDUsableSlotAgent kUsableSlot = kPlayerController.skillController.RegisterEntity(kSlotIndex, System.Type.GetType(Util.GetTypeName(skillProperty.TypeClassName)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
					if( skillProperty.SkillType == SKILL_TYPE.SKILL_NORMALATTACK )
					{
						kPlayerController.NormalAttackSlotIndex = kSlotIndex;
					}
					kUsableSlot.SetProperty(skillProperty);
					kSlotIndex++;
				}
				if (LocalTableData.Skill3 != 0)
				{
					LDSkillProperty skillProperty = new LDSkillProperty(LocalTableData.Skill3, LocalTableData.SkillLevel3);
					LDUsableSlotAgent kUsableSlot = kPlayerController.skillController.RegisterEntity(kSlotIndex, System.Type.GetType(Util.GetTypeName(skillProperty.TypeClassName)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
					if( skillProperty.SkillType == SKILL_TYPE.SKILL_NORMALATTACK )
					{
						kPlayerController.NormalAttackSlotIndex = kSlotIndex;
					}
					kUsableSlot.SetProperty(skillProperty);
					kSlotIndex++;
				}

				// The enumerator is advanced by hand once per entry, so GenerateAura receives each
				// key/value pair once.
				Dictionary<long, int>.Enumerator Enum = LocalTableData.Aura.GetEnumerator();
				for (int i = 0; i < LocalTableData.Aura.Count; i++)
				{
					Enum.MoveNext();
					AuraGenerator.GenerateAura(Enum.Current.Key, Enum.Current.Value, kPlayerController);
				}

				kPlayerController.DefaultPosition = Position;
				// Added to the team before OnInitialize and OnPossess run.
				teamController.PlayerList.Add(kPlayerController);

				kPlayerController.OnInitialize();
				kPlayerController.OnPossess(kPlayer.GetComponent<Pawn>());
				kPlayerController.GetLDPawn().kLocaleChunk.TextureCache();

				kPlayer.GetComponent<NavMeshAgent>().enabled = true;
			}
		}
		teamController.OnTeamAllDie = OnAllTeamDie;
		// Reads PlayerList[0], so the intro table must yield at least one character.
		CameraController.Target = teamController.PlayerList[0].GetPawnTransform();

		// The camera start position depends on whether the named start point was found.
		if (LinkPosition.name == "StartLink1")
		{
			CameraController.SetStartCamPos1(CameraController.Target);
		}
		else
		{
			CameraController.SetStartCamPos2(CameraController.Target);
		}
		
		#endregion
		isGameClear = false;
	}

    public override void Update()
    {
        // Updates the own team and every link team each frame, without calling base.Update.
        teamController.OnUpdate();

        for (int iLink = 0; iLink < UseLinkList.Count; ++iLink)
        {
            UseLinkList[iLink].LinkTeam.OnUpdate();
        }
    }

    /// <summary>
    /// 게임 종료를 알리는 메소드
    /// </summary>
    public override void ClearGame()
    {
		// isGameClear guards only teamController.ClearGame; the data clearing and the fade below
		// run on every call.
		if (isGameClear == false)
		{
			isGameClear = true;
            teamController.ClearGame();
		}

		Singleton<GameManager>.instance.GamedataManager.ClearSelectDungeonData();
		Singleton<GameManager>.instance.GamedataManager.ClearSelectStageData();
		Singleton<GameManager>.instance.NetdataManager.ClearCharacter();

		var BaseGameUI = ((Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.BASE_GAME_PANEL)).GetComponent<BaseGamePanel>());
		var IntroUI = BaseGameUI.baseInGameUI as IntroInGameUI;

		var TweenAlpha = IntroUI.FadeInOut(Color.black, 1.5f);
		// When the 1.5 s fade to black ends, this hides and drops all pawns, hides the links,
		// plays the ending clip intro_esc001 and hides the game panel.
		TweenAlpha.onFinished.Add(new EventDelegate(()=>
		{
			foreach (LDPlayerController iter in teamController.PlayerList)
			{
				iter.GetPossessePawn().gameObject.SetActive(false);
			}
			teamController.PlayerList.Clear();
			foreach (LinkGroup iter in UseLinkList)
			{
				iter.gameObject.SetActive(false);
			}

			PlayAnimation("intro_esc001");
            Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.BASE_GAME_PANEL);
		}));
		// Turns the intro UI off at once, before the fade finishes.
		IntroUI.SetOffAll();
	}

    public override void UpdateCamera(Transform[] arrGroup, LDPlayerController bossPlayer)
    {
        // Shows the boss-appear effect when a boss is given and the battle-start message
        // otherwise. It then frames the group transforms together with the own pawns that have a
        // transform.
        UITransitionor.ShowBossInfoGroup(null);
		if (bossPlayer != null)
		{
			UITransitionor.ShowBossAppear();
		}
		else
		{
			UITransitionor.ShowInGameMainMessage(BaseGamePanel.MESSAGE.BATTLE_START, 0.0f);
		}

        List<Transform> kTargetGT = new List<Transform>();

        foreach (var kGroup in arrGroup)
        {
            kTargetGT.Add(kGroup);
        }
        foreach (var kPlayer in teamController.PlayerList)
        {
            if (kPlayer.GetPawnTransform() != null)
            {
                kTargetGT.Add(kPlayer.GetPawnTransform());
            }
        }
        CameraController.SetBattleCam(kTargetGT.ToArray(), 0, false);
    }
    public void UseSkillEnd()
    {
        (UseLinkList[0] as IntroLinkGroup).SetGuideButton(teamController);
        CameraController.SetBattleCam(null, 0, true);
    }
}
