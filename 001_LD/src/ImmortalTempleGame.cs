/*
 * Runs a floor-by-floor battle mode: walls scroll past, and each link brings one server-supplied
 * enemy group into Link1. NextLink sends the party's HP, MP and cooldowns to the server, and
 * OnRecieveLinkData arms a wall stop. MoveWall then halts at the next floor boundary, and
 * StopFloor builds the enemies through NextLinkSet and sends the party in. The enemy team's
 * AllPlayerEnteredLink calls ImmortalBattleStart, and LinkClear, the link's clear callback,
 * requests the next link again. bStopReserve and bStop are shared by Update, MoveWall and NextLink
 * to gate scrolling, and the immortal index set in NextLinkSet drives the camera argument, buff
 * level and stop delay.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ImmortalTempleGame : GameBase
{
    public int MaxLinkCount = 1;
    public GameObject WallRoot;
    public List<GameObject> WallList = new List<GameObject>();
    /// <summary>
    /// Signed distance scrolled since the last wall recycle; MoveWall wraps it once its magnitude
    /// reaches FloorHeight.
    /// </summary>
    float MoveDelta;
    public float WallHeight = 39.0f;
    public GameObject WallListRoot;
    /// <summary>
    /// Units per second that MoveWall subtracts from each wall's local y, so the default of -1
    /// moves walls up by 1 unit per second.
    /// </summary>
    public float MoveSpeed = -1;
    public float FloorHeight = 17.0f;
    /// <summary>
    /// Inactive, unparented walls that MoveWall reuses; it must be non-empty whenever a recycle
    /// happens.
    /// </summary>
    public List<GameObject> WallPool = new List<GameObject>();
    /// <summary>
    /// Set once a new link is ready. MoveWall halts scrolling at the next floor boundary while it
    /// is true, and NextLink clears it.
    /// </summary>
    public bool bStopReserve = false;
    /// <summary>
    /// True while scrolling is halted; Update lifts it only after bStopReserve has gone false.
    /// </summary>
    bool bStop = false;
    
    public override void Start()
    {
		base.Start();
        // Health and mana regeneration stay paused until ImmortalBattleStart resumes them.
        teamController.SetRegenPause(true);
    }
    
	public override void GameStart()
	{
        UITransitionor.ShowInGameMainMessage(BaseGamePanel.MESSAGE.BATTLE_START, 0.7f);
		teamController.bStartLink = true;
		teamController.Init();
		UpdateAutoSkill();
		// Asks the server for the first link; the battle itself starts later, through
		// OnRecieveLinkData and the enemy team's AllPlayerEnteredLink.
		NextLink();
        UITransitionor.ShowCharAuraDirection();
        // Paused again after setup, so nothing regenerates before the battle starts.
        teamController.SetRegenPause(true);
    }

	/// <summary>
	/// Left empty, so link camera callbacks do nothing here; ImmortalBattleStart sets the battle
	/// camera itself.
	/// </summary>
	public override void UpdateCamera(Transform[] arrGroup, LDPlayerController bossPlayer)
	{
	}
    /// <summary>
    /// Called by the enemy team when all enemies are in the link. It frames both teams, stamps the
    /// link start time, resumes regen and fires both teams' OnLinkStart. It then applies any
    /// link-clear buff and, under the auto-clear condition, kills every enemy at once.
    /// </summary>
    public void ImmortalBattleStart()
    {
        List<Transform> trGroup = new List<Transform>();


        for (int i = 0; i < teamController.PlayerList.Count; ++i)
        {
            if (teamController.PlayerList[i].GetPawnTransform() != null)
            {
                trGroup.Add(teamController.PlayerList[i].GetPawnTransform());
            }
        }
        for (int i = 0; i < UseLinkList[CurrentLink].LinkTeam.PlayerList.Count; ++i)
        {
            if (UseLinkList[CurrentLink].LinkTeam.PlayerList[i].GetPawnTransform() != null)
            {
                trGroup.Add(UseLinkList[CurrentLink].LinkTeam.PlayerList[i].GetPawnTransform());
            }
        }
        // The second argument alternates with the immortal index: an even index gives 2 and an odd
        // one gives 1, so index 6 gives 2 and index 7 gives 1.
        CameraController.SetBattleCam(trGroup.ToArray(), Singleton<GameManager>.instance.GamedataManager.GetImmortalIndex() % 2 == 0 ? 2 : 1, false);
        
        UseLinkList[CurrentLink].SetLinkStartTime();

		teamController.SetRegenPause(false);

		if (teamController.OnLinkStart != null)
			teamController.OnLinkStart();

		if (UseLinkList[CurrentLink].LinkTeam != null)
		{
			if (UseLinkList[CurrentLink].LinkTeam.OnLinkStart != null)
				UseLinkList[CurrentLink].LinkTeam.OnLinkStart();
		}

        // A non-zero buff id is applied to every own player and announced; its level argument is
        // the immortal index minus one, so index 4 gives 3.
        if( Singleton<GameManager>.instance.GamedataManager.GetImmortalLinkClearBuff() != 0)
        {
            for (int i = 0; i < teamController.PlayerList.Count; ++i)
            {
			    BuffGenerator.Generatebuff(Singleton<GameManager>.instance.GamedataManager.GetImmortalLinkClearBuff(), Singleton<GameManager>.instance.GamedataManager.GetImmortalIndex() - 1, teamController.PlayerList[i]);
            }
			UITransitionor.ShowInGameBuffMessage(new LDBuffProperty(Singleton<GameManager>.instance.GamedataManager.GetImmortalLinkClearBuff(), Singleton<GameManager>.instance.GamedataManager.GetImmortalIndex() - 1), 0f);
		}


		if (Singleton<GameManager>.instance.CheckCondition(GameManager.GameCondition.CONDITION_AUTO_CLEAR_LINK))
		{
			for (int i = 0; i < UseLinkList[CurrentLink].LinkTeam.PlayerList.Count; i++)
			{
				// HP is forced to zero before PlayDie.
				UseLinkList[CurrentLink].LinkTeam.PlayerList[i].GetLDPawnStat().HP = 0;
				UseLinkList[CurrentLink].LinkTeam.PlayerList[i].PlayDie();
			}
		}

	}
    /// <summary>
    /// After base setup, restores each selected character from the server's start data. Characters
    /// at zero health are removed; the rest get HP and MP as percentages of their maximums, plus
    /// their saved skill cooldowns.
    /// </summary>
    public override void GameInit()
    {
		base.GameInit();

		foreach (LD.EFImmortalGameStart.Ack.Character immortalChar in Singleton<GameManager>.instance.GamedataManager.GetImmortalCharInfos())
		{
			for (int i = 0; i < teamController.PlayerList.Count; i++)
			{
				if (immortalChar.charGrp == teamController.PlayerList[i].GetLDPawnStat().GroupIdx)
				{
					if (immortalChar.health <= 0)
					{
						// Stops navigation and affectors before the pawn object is destroyed and
						// the death is reported to the team.
						teamController.PlayerList[i].GetLDPawn().GetNavMeshAgent().enabled = false;
						teamController.PlayerList[i].affectorController.OnDestroy();
						GameObject.Destroy(teamController.PlayerList[i].GetLDPawn().gameObject);
						teamController.DiedPlayer(teamController.PlayerList[i]);
						// Steps i back so the next pass rechecks this index, for the case where
						// the dead player has left PlayerList.
						i--;
					}
					else
					{
						// health and mana are percentages: health 40 with a max HP of 1000 gives
						// 400 HP.
						teamController.PlayerList[i].GetLDPawnStat().HP = teamController.PlayerList[i].GetLDPawnStat().GetMaxHP() * (immortalChar.health / 100f);
						teamController.PlayerList[i].GetLDPawnStat().MP = teamController.PlayerList[i].GetLDPawnStat().GetMaxMP() * (immortalChar.mana / 100f);
						foreach (var Iter in teamController.PlayerList[i].skillController.GetUsableAgentsToArray())
						{
							if (Iter is LDUsableSlotAgent)
							{
								var Slot = Iter as LDUsableSlotAgent;
								// Cooldowns are keyed by skill ID as a string; a skill missing
								// from the map keeps its current cooldown.
								if (immortalChar.coolTime.ContainsKey(Slot.kLDProperty.SkillID.ToString()))
									Slot.fRemainCoolTime = immortalChar.coolTime[Slot.kLDProperty.SkillID.ToString()];
							}
						}
					}
				}
			}
		}
    }
    public override void ClearBundle()
    {
    }

    /// <summary>
    /// Disables every link collider, wires each link's clear and camera callbacks, and indexes
    /// links by GameObject name. The names must be unique, since Dictionary.Add throws on a
    /// duplicate. Only the link named Link1 goes into UseLinkList.
    /// </summary>
    public override void InitLink()
    {
		UseLinkList.Clear();
		LinkDic.Clear();
        for (int Link = 0; Link < LinkList.Count; ++Link)
        {
            LinkList[Link].collider.enabled = false;
            LinkList[Link].OnLinkClear = LinkClear;
			LinkList[Link].OnUpdateCamera = UpdateCamera;
			LinkDic.Add(LinkList[Link].gameObject.name, LinkList[Link]);
        }
		UseLinkList.Add(LinkDic["Link1"]);
    }
    /// <summary>
    /// Turns the server's current link data into enemy entries for Link1. Each mob gets its table
    /// row, gid and grade, plus the level shared by the whole link. The method then sets the
    /// immortal index to the link grade plus one and passes the entries to the link's
    /// SetPlayerList.
    /// </summary>
    void NextLinkSet()
    {
        Dictionary<string, List<ImmortalLinkInfo>> dic = new Dictionary<string, List<ImmortalLinkInfo>>();

        int iSubSpawnPointCount = 0;

		if (!dic.ContainsKey("Link1"))
		{
			dic.Add("Link1", new List<ImmortalLinkInfo>());
		}
		// Link1 gets game link number 0.
		LinkDic["Link1"].CurrentGameLinkNo = iSubSpawnPointCount;

        for (int i = 0; i < Singleton<GameManager>.instance.GamedataManager.GetImmortalLink().mons.Count; ++i)
        {
            var Data = TableManager.GetImmotalTempleMobByIndex((int)Singleton<GameManager>.instance.GamedataManager.GetImmortalLink().mons[i].idx);
            ImmortalLinkInfo linkInfo = new ImmortalLinkInfo();
            linkInfo.immortalMobData = Data;
            linkInfo.Gid = Singleton<GameManager>.instance.GamedataManager.GetImmortalLink().mons[i].gid;
            linkInfo.Level = Singleton<GameManager>.instance.GamedataManager.GetImmortalLink().level;   
			linkInfo.Grade = Singleton<GameManager>.instance.GamedataManager.GetImmortalLink().mons[i].grade;
			dic["Link1"].Add(linkInfo);
        }
		iSubSpawnPointCount++;
		// A link grade of 4 makes the immortal index 5.
		Singleton<GameManager>.instance.GamedataManager.SetImmortalIndex(Singleton<GameManager>.instance.GamedataManager.GetImmortalLink().grade + 1);

		foreach (string key in dic.Keys)
		{
			if (LinkDic.ContainsKey(key))
			{
				LinkDic[key].SetPlayerList(dic[key].ToArray());
			}
		}
    }
	/// <summary>
	/// Snapshots each selected character for the link-start request, the inverse of GameInit's
	/// restore. HP and MP are sent as truncated percentages, and the remaining cooldowns of active
	/// skills as whole numbers.
	/// </summary>
	public LD.EFImmortalLinkStart.Req.Character[] GetImmortalCharacters()
	{
		List<LD.EFImmortalLinkStart.Req.Character> chars = new List<LD.EFImmortalLinkStart.Req.Character>();
		foreach (int group in Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterList())
		{
			LD.EFImmortalLinkStart.Req.Character afterChar = new LD.EFImmortalLinkStart.Req.Character();
			afterChar.charGrp = group;
			// These stay 0 for a selected character with no matching player, so the server
			// receives that character at zero health.
			afterChar.health = 0;
			afterChar.mana = 0;
			for (int i = 0; i < teamController.PlayerList.Count; i++)
			{
				if (teamController.PlayerList[i].GetLDPawnStat().GroupIdx == group)
				{
					// For example, 399.9 of 1000 HP gives 39.99, which the cast truncates to 39.
					afterChar.health = (int)(teamController.PlayerList[i].GetLDPawnStat().HP / teamController.PlayerList[i].GetLDPawnStat().GetMaxHP() * 100);
					afterChar.mana = (int)(teamController.PlayerList[i].GetLDPawnStat().MP / teamController.PlayerList[i].GetLDPawnStat().GetMaxMP() * 100);
					foreach (var Iter in teamController.PlayerList[i].skillController.dicSlotAgents.Values)
					{
						if (Iter is LDUsableSlotAgent && (Iter as LDUsableSlotAgent).kLDProperty.SkillType == SKILL_TYPE.SKILL_ACTIVE)
						{
							var Slot = Iter as LDUsableSlotAgent;
							afterChar.coolTime.Add(Slot.kLDProperty.SkillID.ToString(), (int)Slot.fRemainCoolTime);
						}
					}
					// Only the first player with this group is used.
					break;
				}
			}
			chars.Add(afterChar);
		}
		return chars.ToArray();
	}
    /// <summary>
    /// Clears the stop flag so the walls scroll again, then sends the current party snapshot; the
    /// reply arrives in OnRecieveLinkData.
    /// </summary>
    public override void NextLink()
    {
		bStopReserve = false;
		Singleton<GameManager>.instance.NetworkManager.ImmortalLinkStart(GetImmortalCharacters(), OnRecieveLinkData);
    }

    /// <summary>
    /// Ends the game with a victory when the server reports the final link or sends no link data.
    /// Otherwise it readies the link, puts the camera on the first own player and arms the wall
    /// stop. The stop comes after 2 s when the immortal index modulo 5 is 1 (1, 6, 11 and so on),
    /// and at once for any other index.
    /// </summary>
    void OnRecieveLinkData(bool bEndLink)
    {
        Singleton<GameManager>.instance.GamedataManager.ClearDeathInfo();
		if (bEndLink || Singleton<GameManager>.instance.GamedataManager.GetImmortalLink() == null)
		{
			UITransitionor.ShowInGameMainMessage(BaseGamePanel.MESSAGE.BATTLE_VICTORY, 0f);
			ClearGame();
			return;
		}
		foreach (var Player in teamController.PlayerList.ToArray())
		{
			Player.ReserveSkillSlotIndex = -1;
		}
		UseLinkList[CurrentLink].SetReadyLink();
		CameraController.Target = teamController.PlayerList[0].GetPawnTransform();
		(CameraController as LDImmortalCameraController).SetImmortalStartPos(CameraController.Target);
        if (Singleton<GameManager>.instance.GamedataManager.GetImmortalIndex() % 5 == 1)
        {
            StartCoroutine(DelayStop());
        }
        else
        {
			bStopReserve = true;
        }
    }

	/// <summary>
	/// Slides WallRoot down by WallHeight over 5 s with a TweenPosition, reusing an existing tween
	/// component if one is present, and calls AnimationWallEnd when the tween finishes.
	/// </summary>
	void AnimationWall()
	{
		CameraController.Target = teamController.PlayerList[0].GetPawnTransform();
		(CameraController as LDImmortalCameraController).SetImmortalStartPos(CameraController.Target);
		TweenPosition TweenPos = WallRoot.GetComponent<TweenPosition>();
		if (TweenPos == null)
		{
			TweenPos = TweenPosition.Begin(WallRoot, 5.0f, Variable.GetVector3(WallRoot.transform.localPosition.x, WallRoot.transform.localPosition.y - WallHeight, WallRoot.transform.localPosition.z));
		}
		else
		{
			TweenPos.from = WallRoot.transform.localPosition;
			TweenPos.to = Variable.GetVector3(WallRoot.transform.localPosition.x, WallRoot.transform.localPosition.y - WallHeight, WallRoot.transform.localPosition.z);
			TweenPos.duration = 5.0f;
			TweenPos.enabled = true;
			// Restarts the reused tween from its new from value.
			TweenPos.ResetToBeginning();
		}
		TweenPos.SetOnFinished(AnimationWallEnd);
	}

	/// <summary>
	/// Waits 1.5 s, then starts a duration-type camera shake.
	/// </summary>
	IEnumerator DelayShake()
	{
		yield return new WaitForSeconds(1.5f);
		CameraController.m_CameraBase.ActiveShake(CameraBase.CameraShakeType.DURATION, .5f, 1.0f,true);
	}

	/// <summary>
	/// Raises every wall by WallHeight in local y, offsetting the tween's drop, then sets up the
	/// next link and marches the party to it as StopFloor does.
	/// </summary>
	void AnimationWallEnd()
	{
		for (int i = 0; i < WallList.Count; ++i)
		{
			WallList[i].transform.localPosition = Variable.GetVector3(WallList[i].transform.localPosition.x,
																		WallList[i].transform.localPosition.y + WallHeight,
																		WallList[i].transform.localPosition.z);
		}
		NextLinkSet();
		var LinkPosition = UseLinkList[CurrentLink].transform.position;
		// Moves the target back along z by half the BoxCollider's depth, so a link at z 50 with
		// size.z 20 gives 40. The link collider must be a BoxCollider, because the as-cast yields
		// null otherwise.
		LinkPosition.z = LinkPosition.z - (UseLinkList[CurrentLink].collider as BoxCollider).size.z * 0.5f;

		foreach (var Player in teamController.PlayerList.ToArray())
		{
			// Each player walks to that point plus its own formation offset.
			Player.StageMove(LinkPosition + Player.DefaultPosition, UseLinkList[CurrentLink]);
		}
		UseLinkList[CurrentLink].collider.enabled = false;
		UseLinkList[CurrentLink].LinkStart(teamController);
		CameraController.Target = UseLinkList[CurrentLink].LinkTeam.PlayerList[0].GetPawnTransform();
		(CameraController as LDImmortalCameraController).SetImmortalEnterPos(CameraController.Target);
	}

    /// <summary>
    /// After fTime seconds, sets up the next link and sends the party to it, aiming the camera
    /// briefly at the first enemy before returning it to the first own player; unlike StopFloor, it
    /// does not call LinkStart.
    /// </summary>
    public override IEnumerator DelayLinkStart(float fTime)
    {
        yield return new WaitForSeconds(fTime);
        NextLinkSet();
        UseLinkList[CurrentLink].collider.enabled = false;
        var LinkPosition = UseLinkList[CurrentLink].transform.position;
		CameraController.Target = UseLinkList[CurrentLink].LinkTeam.PlayerList[0].GetPawnTransform();
		(CameraController as LDImmortalCameraController).SetImmortalEnterPos(CameraController.Target);
		LinkPosition.z = LinkPosition.z - (UseLinkList[CurrentLink].collider as BoxCollider).size.z * 0.5f;

        foreach (LDPlayerController kController in teamController.PlayerList.ToArray())
        {
            kController.StageMove(LinkPosition + kController.DefaultPosition, UseLinkList[CurrentLink]);
        }
		CameraController.Target = teamController.PlayerList[0].GetPawnTransform();
		(CameraController as LDImmortalCameraController).SetImmortalStartPos(CameraController.Target);
    }

    // 다음 링크로 넘어가야 할 클리어 데이타
    public override void LinkClear()
    {
        // 팔로워 상태 초기화
        for (int i = 0; i < teamController.PlayerList.Count; ++i)
        {
            // Resets each own player and removes its evasion affector before the next link.
            teamController.PlayerList[i].OnInitDefaultState();
            teamController.PlayerList[i].affectorController.RemoveAffector(AFFECTOR_ID.AFFECTOR_EVASION);
        }
        // Works on a copy, so the loop is unaffected if PlayDie changes SpawnedList.
        var Spawned = new List<LDPlayerController>(teamController.SpawnedList.ToArray());

        for (int i = 0; i < Spawned.Count; i++)
		{
			Spawned[i].GetLDPawnStat().HP = 0f;
			// The handlers in these fields are detached before the forced death.
			Spawned[i].OnPlayDie = null;
			Spawned[i].OnDieCheck  = null;
			Spawned[i].PlayDie();
		}

		teamController.SetRegenPause(true);

		// Checks stage quests for this link; only the quest check's callback hides the boss info
		// and requests the next link.
		Singleton<GameManager>.instance.QuestManager.CheckQuest(QuestManager.QuestCheckType.CHECK_STAGE, (bool bRefresh, int QuestId, int LastStep) =>
		{
			UITransitionor.ShowBossInfoGroup(null);
			NextLink();
		}, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, CurrentLink, 1);
    }

	/// <summary>
	/// Arms the wall stop 2 s later.
	/// </summary>
	IEnumerator DelayStop()
	{
		yield return new WaitForSeconds(2.0f);
		bStopReserve = true;
	}

    /// <summary>
    /// Scrolls the walls every frame unless halted. A halt set in MoveWall is lifted only after
    /// bStopReserve has been cleared, which NextLink does.
    /// </summary>
    public override void Update()
    {
        base.Update();
		if (!bStop)
			MoveWall();
		if (bStopReserve == false)
		{
			bStop = false;
		}
    }
    

    /// <summary>
    /// Scrolls all walls and recycles one floor each time the accumulated distance reaches
    /// FloorHeight. A random pooled wall goes in at the front, one FloorHeight above WallList[0],
    /// and the last wall returns to the pool. With MoveSpeed -1 and FloorHeight 17, this happens
    /// about every 17 s. A reserved stop takes effect only at such a boundary.
    /// </summary>
    void MoveWall()
    {
		for (int i = 0; i < WallList.Count; ++i)
		{
			var Position = WallList[i].transform.localPosition;
			Position.y -= Time.deltaTime * MoveSpeed;
			WallList[i].transform.localPosition = Position;
		}
		MoveDelta += Time.deltaTime * MoveSpeed;
		if (Mathf.Abs(MoveDelta) >= FloorHeight)
		{
			// Both WallPool and WallList must be non-empty here.
			var Wall = WallPool[UnityEngine.Random.Range(0, WallPool.Count)];
			WallPool.Remove(Wall);
			Wall.transform.parent = WallListRoot.transform;
			var Pos = WallList[0].transform.localPosition;
			Pos.y += FloorHeight;
			Wall.transform.localPosition = Pos;
			Wall.SetActive(true);
			WallList.Insert(0, Wall);

			var EndWall = WallList[WallList.Count - 1];
			WallList.Remove(EndWall);
			WallPool.Add(EndWall);
			EndWall.transform.parent = null;
			EndWall.SetActive(false);
			// Keeps the overshoot. C#'s % keeps the dividend's sign, so -17.02 % 17 gives -0.02.
			MoveDelta = MoveDelta % FloorHeight;
			if (bStopReserve == true)
			{
				bStop = true;
				StopFloor();
			}
		}

    }
	/// <summary>
	/// Builds the next link's enemies and marches the party to a point half the box depth before
	/// the link. It then starts the link with the own team and points the camera at the first
	/// enemy.
	/// </summary>
	void StopFloor()
	{
		NextLinkSet();

		var LinkPosition = UseLinkList[CurrentLink].transform.position;
		LinkPosition.z = LinkPosition.z - (UseLinkList[CurrentLink].collider as BoxCollider).size.z * 0.5f;

		foreach (LDPlayerController kController in teamController.PlayerList.ToArray())
		{
			kController.StageMove(LinkPosition + kController.DefaultPosition, UseLinkList[CurrentLink]);
		}
		UseLinkList[CurrentLink].collider.enabled = false;
		UseLinkList[CurrentLink].LinkStart(teamController);
		CameraController.Target = UseLinkList[CurrentLink].LinkTeam.PlayerList[0].GetPawnTransform();
		(CameraController as LDImmortalCameraController).SetImmortalEnterPos(CameraController.Target);
	}

    /// <summary>
    /// Runs once, guarded by isGameClear. It closes any open pause panel, clears the team and
    /// starts the 1 s delayed finish. It also clears the enemy link team when the current link
    /// index is in range and a team is present.
    /// </summary>
    public override void ClearGame()
    {
        if (isGameClear == false)
        {
			if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL) != null)
			{
				Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL).GetComponent<PausePanel>().OnEscape();
			}
			isGameClear = true;
			teamController.ClearGame();
			StartCoroutine(DelayClearGame(1.0f));
			if (UseLinkList.Count > CurrentLink && UseLinkList[CurrentLink] != null && UseLinkList[CurrentLink].LinkTeam != null)
			{
				UseLinkList[CurrentLink].LinkTeam.LinkClear(false);
			}
        }
    }
}
