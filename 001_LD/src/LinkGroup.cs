/*
 * Builds and runs one group of opponents. Each SetPlayerList overload turns monster table rows,
 * immortal mob entries or a PVP opponent record into characters parented under this object. Each
 * character is driven by a new LDPlayerController added to LinkTeam. GetPosition places them,
 * spreading members of a row sideways and pushing rows back by row number. LinkStart arms the two
 * NavMeshObstacle blocks, points LinkTeam at the opposing team and stamps StartTime. Deaths are
 * logged against that time, and when the whole team dies the blocks drop and OnLinkClear fires.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class LinkGroup : MonoBehaviour {
	
	/// <summary>
	/// Receives every pawn transform of both teams that has one, plus the boss controller, which
	/// may be null.
	/// </summary>
	public delegate void _OnUpdateCamera(Transform[] a, LDPlayerController b);
	
    public TeamController LinkTeam;
	/// <summary>
	/// Set true by LinkStart; nothing in this class sets it back.
	/// </summary>
	protected bool bStart = false;
	
	public System.Action OnLinkClear;
	public _OnUpdateCamera OnUpdateCamera;
	
	public NavMeshObstacle StartBlock;
	public NavMeshObstacle EndBlock;

	/// <summary>
	/// Assigned by the owning game (PVPGame sets 0 for Link1) and not read in this class.
	/// </summary>
	public int CurrentGameLinkNo = 0;
	/// <summary>
	/// Highest-grade monster of grade 4 or more from the last table or immortal SetPlayerList; null
	/// if none qualifies, and the PVP overload leaves it as it was.
	/// </summary>
	public LDPlayerController BossPlayerController = null;
	/// <summary>
	/// Set by SetLinkStartTime and cleared by SetReadyLink; IsLinkLive needs it true.
	/// </summary>
	protected bool bStarted = false;

	/// <summary>
	/// Play time at link start; death records store time elapsed since this value.
	/// </summary>
	public float StartTime = 0f;
	/// <summary>
	/// Blocks stay off so the navmesh path is open until LinkStart, and the team's death callbacks
	/// are routed to this object.
	/// </summary>
	void Start()
	{
		StartBlock.enabled = false;
		EndBlock.enabled = false;

		LinkTeam.OnPlayerDie = (TeamController._OnPlayerDie)this.OnPlayerDie;
		LinkTeam.OnTeamAllDie = TeamAllDie;
	}

    /// <summary>
    /// Puts each pawn back at its DefaultPosition in local space, facing 180 degrees of yaw;
    /// players without a pawn are skipped.
    /// </summary>
    public void RestorePlayerPosition()
    {
        foreach (LDPlayerController p in LinkTeam.PlayerList)
        {
            LDPawn pawn = p.GetLDPawn();
            if (pawn != null)
            {
                pawn.transform.localPosition = p.DefaultPosition;
                pawn.transform.localEulerAngles = Variable.GetVector3(0, 180, 0);
            }
        }
    }

	/// <summary>
	/// Groups rows by ColumnDistance, so each distinct distance becomes one row of characters, then
	/// spawns, equips and possesses each monster in turn.
	/// </summary>
	public virtual void SetPlayerList(RowDataContainer.LinkInfo.DataSegment[] LinkInfos)
	{
		Dictionary<int, List<RowDataContainer.LinkInfo.DataSegment>> linkInfoContainer = new Dictionary<int, List<RowDataContainer.LinkInfo.DataSegment>>();
		for (int i = 0; i < LinkInfos.Length; ++i)
		{
			if(linkInfoContainer.ContainsKey(LinkInfos[i].ColumnDistance) == false)
			{
				linkInfoContainer.Add(LinkInfos[i].ColumnDistance, new List<RowDataContainer.LinkInfo.DataSegment>());
			}
			linkInfoContainer[LinkInfos[i].ColumnDistance].Add(LinkInfos[i]);
		}
		int nBossGrade = 0;
		LDPlayerController bossPlayerController = null;
		foreach(int LinkNo in linkInfoContainer.Keys)
		{
			for (int i = 0; i < linkInfoContainer[LinkNo].Count; ++i)
			{
				LDCharacterProperty characterdata = new LDCharacterProperty(linkInfoContainer[LinkNo][i].MonsterID);
				GameObject newCharacter = CharacterGenerator.GenerateCharacter(characterdata);
				// The agent stays off while the character is moved and possessed, and is switched
				// back on at the end of setup.
				newCharacter.GetComponent<NavMeshAgent>().enabled = false;

				Vector3 boxSize = Vector3.zero;
				// Only z is offset, by half the box depth, so the local position is z = size.z/2 -
				// row number and x = minus the sideways offset.
				boxSize.z += (collider as BoxCollider).size.z/2.0f;
				Vector3 posVec = boxSize - GetPosition(LinkNo, i, linkInfoContainer[LinkNo].Count);
					
				newCharacter.transform.parent = transform;
				newCharacter.transform.localPosition = posVec;
				newCharacter.transform.localScale = Vector3.one * characterdata.ingamescale * linkInfoContainer[LinkNo][i].Scale;
                newCharacter.transform.localEulerAngles = Variable.GetVector3(0, 180, 0);

				LDPlayerController newEnemy = new LDPlayerController();
				newEnemy.skillController = new LDSkillController();
				newEnemy.skillController.Initialize(newEnemy);

				newEnemy.affectorController = new LDAffectorsController();
				newEnemy.affectorController.Initialize(newEnemy);
				
				newEnemy.SetLDPawnStat(CharacterGenerator.GenerateStatInfo(characterdata, linkInfoContainer[LinkNo][i].Monster_Grade, linkInfoContainer[LinkNo][i].MonsterLevel));

				// Slots count only registered skills: with skill keys {0, 101, 102} the two real
				// skills take slots 0 and 1.
				int SlotNo = 0;
				foreach(long SkillIndex in linkInfoContainer[LinkNo][i].Monster_Skill.Keys)
				{
					if(SkillIndex == 0)
						continue;
					
					LDSkillProperty skillProperty = new LDSkillProperty(SkillIndex, linkInfoContainer[LinkNo][i].Monster_Skill[SkillIndex]);
					LDUsableSlotAgent agent = newEnemy.skillController.RegisterEntity(SlotNo, System.Type.GetType(Util.GetTypeName(skillProperty.TypeClassName)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
					agent.SetProperty(skillProperty);
					++SlotNo;
				}

				foreach(long AuraIndex in linkInfoContainer[LinkNo][i].Monster_Aura.Keys)
				{
					if(AuraIndex == 0)
						continue;
					
					AuraGenerator.GenerateAura(AuraIndex, linkInfoContainer[LinkNo][i].Monster_Aura[AuraIndex], newEnemy);
				}
				// DefaultPosition equals the local position just set, so RestorePlayerPosition
				// returns the pawn here.
				newEnemy.DefaultPosition = posVec;
				LinkTeam.PlayerList.Add(newEnemy);

				// OnInitialize runs after the controller joins LinkTeam and before OnPossess binds
				// the pawn; the Gid is popped from game data using the row's Index.
				newEnemy.OnInitialize();
				newEnemy.GetLDPawnStat().Gid = Singleton<GameManager>.instance.GamedataManager.PopMonsterGid(linkInfoContainer[LinkNo][i].Index);
				newEnemy.OnPossess(newCharacter.GetComponent<Pawn>());

				if(linkInfoContainer[LinkNo][i].Monster_Grade >= 3)
					newEnemy.SetPlayerInfoUI(UI_OBJECT.ELITE_PAWN_INFO_UI);
				else
					newEnemy.SetPlayerInfoUI(UI_OBJECT.ENEMY_PAWN_INFO_UI);

				// Only grade 4 or more qualifies, and a strictly higher grade is needed to replace
				// the holder: grades 4, 5, 5 make the first grade-5 monster processed the boss.
				if(linkInfoContainer[LinkNo][i].Monster_Grade >= 4 && nBossGrade < linkInfoContainer[LinkNo][i].Monster_Grade)
				{
					nBossGrade = linkInfoContainer[LinkNo][i].Monster_Grade;
					bossPlayerController = newEnemy;
				}

				newCharacter.GetComponent<NavMeshAgent>().enabled = true;

				newEnemy.GetLDPawn().kLocaleChunk.TextureCache();
                newEnemy.bUseAutoSkill = true;

				// Characters built from table rows are left inactive after setup.
				newCharacter.SetActive(false);
			}
		}
		// The boss UI replaces the elite UI set for it inside the loop.
		BossPlayerController = bossPlayerController;
		if(BossPlayerController != null)
		{
			BossPlayerController.SetPlayerInfoUI(UI_OBJECT.BOSS_PAWN_INFO_UI);
		}
	}

	/// <summary>
	/// Same flow keyed on immortalMobData.Distance, with grade and level from each entry, the
	/// entry's own Gid, a fixed per-monster scale and no auras.
	/// </summary>
	public void SetPlayerList(ImmortalLinkInfo[] LinkInfos)
	{
		Dictionary<int, List<ImmortalLinkInfo>> linkInfoContainer = new Dictionary<int, List<ImmortalLinkInfo>>();
		for(int i=0; i<LinkInfos.Length; ++i)
		{
			if(!linkInfoContainer.ContainsKey(LinkInfos[i].immortalMobData.Distance))
				linkInfoContainer.Add(LinkInfos[i].immortalMobData.Distance, new List<ImmortalLinkInfo>());

			linkInfoContainer[LinkInfos[i].immortalMobData.Distance].Add(LinkInfos[i]);
		}

		int nBossGrade = 0;
		LDPlayerController bossPlayerController = null;
		foreach(int LinkNo in linkInfoContainer.Keys)
		{
			for(int i=0; i<linkInfoContainer[LinkNo].Count; ++i)
			{
				LDCharacterProperty characterdata = new LDCharacterProperty(linkInfoContainer[LinkNo][i].immortalMobData.MobID);
				GameObject newCharacter = CharacterGenerator.GenerateCharacter(characterdata);
				newCharacter.GetComponent<NavMeshAgent>().enabled = false;
				
				Vector3 boxSize = Vector3.zero;
				boxSize.z += (collider as BoxCollider).size.z/2.0f;
				Vector3 posVec = GetPosition(LinkNo, i, linkInfoContainer[LinkNo].Count);
				newCharacter.transform.parent = this.transform;
				// Besides the half-box offset, subtracting (0,0,-15) moves the character 15 units
				// further along +z; DefaultPosition keeps the raw GetPosition value instead.
				newCharacter.transform.localPosition = boxSize - posVec - Variable.GetVector3(0, 0, -15);

                var ingamescale = characterdata.ingamescale;
                // Monsters of grade 4 or more are drawn 1.5 times larger.
                if (linkInfoContainer[LinkNo][i].Grade >= 4)
                {
                    ingamescale *= 1.5f;
                }
				
                newCharacter.transform.localScale = Vector3.one * ingamescale;
				// Caps the scaled agent radius at 1: at scale 1.5 a radius of 0.8 gives 1.2, so
				// the radius becomes 1/1.5, about 0.667.
				if(newCharacter.GetComponent<NavMeshAgent>().radius * ingamescale > 1.0f)
                    newCharacter.GetComponent<NavMeshAgent>().radius = 1.0f / ingamescale;

                newCharacter.transform.localEulerAngles = Variable.GetVector3(0, 180, 0);

				LDPlayerController newEnemy = new LDPlayerController();
				newEnemy.DefaultPosition = posVec;
				
				newEnemy.skillController = new LDSkillController();
				newEnemy.skillController.Initialize(newEnemy);
				
				newEnemy.affectorController = new LDAffectorsController();
				newEnemy.affectorController.Initialize(newEnemy);

				newEnemy.SetLDPawnStat(CharacterGenerator.GenerateStatInfo(characterdata,
				                                                           linkInfoContainer[LinkNo][i].Grade,
				                                                           linkInfoContainer[LinkNo][i].Level));

				int nSlotNum = 0;

				foreach(long skill_index in linkInfoContainer[LinkNo][i].immortalMobData.MobSkill)
				{
					if(skill_index == 0)
						continue;

					// Every skill takes the monster's own level.
					LDSkillProperty skillProperty = new LDSkillProperty(skill_index, linkInfoContainer[LinkNo][i].Level);
					LDUsableSlotAgent agent = newEnemy.skillController.RegisterEntity(nSlotNum, System.Type.GetType(Util.GetTypeName(skillProperty.TypeClassName)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
					agent.SetProperty(skillProperty);
					++nSlotNum;
				}

				newEnemy.DefaultPosition = posVec;
				
				LinkTeam.PlayerList.Add(newEnemy);

				newEnemy.OnInitialize();
				newEnemy.GetLDPawnStat().Gid = linkInfoContainer[LinkNo][i].Gid;
				newEnemy.OnPossess(newCharacter.GetComponent<Pawn>());

				if(linkInfoContainer[LinkNo][i].Grade >= 3)
					newEnemy.SetPlayerInfoUI(UI_OBJECT.ELITE_PAWN_INFO_UI);
				else
					newEnemy.SetPlayerInfoUI(UI_OBJECT.ENEMY_PAWN_INFO_UI);
				
				if(linkInfoContainer[LinkNo][i].Grade >= 4 && nBossGrade < linkInfoContainer[LinkNo][i].Grade)
				{
					nBossGrade = linkInfoContainer[LinkNo][i].Grade;
					bossPlayerController = newEnemy;
				}

				newCharacter.GetComponent<NavMeshAgent>().enabled = true;

				newEnemy.GetLDPawn().kLocaleChunk.TextureCache();
                newEnemy.bUseAutoSkill = true;
			}
		}
		
		BossPlayerController = bossPlayerController;
		if(BossPlayerController != null)
		{
			BossPlayerController.SetPlayerInfoUI(UI_OBJECT.BOSS_PAWN_INFO_UI);
		}
	}

	/// <summary>
	/// Builds opponents from a PVP record, one row per distinct character Position, with skills and
	/// auras from the matching slot and PVP stat multipliers at the end.
	/// </summary>
	public void SetPlayerList(LD.Opponent PVPVersusData)
	{
		List<int> nLinkList = new List<int>();
		Dictionary<int, List<LDCharacterProperty>> linkInfoContainer = new Dictionary<int, List<LDCharacterProperty>>();
		foreach(var t in PVPVersusData.slots)
		{
			if( t.charIdx == 0 )
				continue;

			LDCharacterProperty searchChar = new LDCharacterProperty(t.charIdx);
			if(!linkInfoContainer.ContainsKey(searchChar.Position))
			{
				linkInfoContainer.Add(searchChar.Position, new List<LDCharacterProperty>());
				// Keeps nLinkList in descending order by inserting before the first smaller value:
				// positions 1, 3, 2 give [3], then [3,1], then [3,2,1].
				bool bAddPosition = false;
				for(int i=0; i<nLinkList.Count; ++i)
				{
					if( nLinkList[i] < searchChar.Position )
					{
						nLinkList.Insert(i, searchChar.Position);
						bAddPosition = true;
						break;
					}
				}

				if( bAddPosition == false )
					nLinkList.Add(searchChar.Position);
			}
			linkInfoContainer[searchChar.Position].Add(searchChar);
		}

		for(int i=0; i<nLinkList.Count; ++i)
		{
			int nSearchLink = nLinkList[i];

			int nLinkNo = 0;
			// The first three distinct positions always map to rows 3, 2 and 1, whatever their
			// stored values; later ones keep their own value. Positions {5, 1} land in rows 3 and
			// 2.
			switch(i)
			{
				case 0:
				{
					if(nLinkList[i] != 3)
						nLinkNo = 3;
					else
						nLinkNo = nLinkList[i];
				}
				break;
				case 1:
				{
					if(nLinkList[i] != 2)
						nLinkNo = 2;
					else
						nLinkNo = nLinkList[i];
				}
				break;
				case 2:
				{
					if(nLinkList[i] != 1)
						nLinkNo = 1;
					else
						nLinkNo = nLinkList[i];
				}
				break;
				default:
				{
					nLinkNo = nLinkList[i];
				}
				break;
			}

			for (int j = 0; j < linkInfoContainer[nSearchLink].Count; ++j)
			{
				LD.Opponent.Character pvpData = null;
				// Scans every slot, and if several share the ClassID the last one wins.
				for(int nSearchPVP = 0; nSearchPVP < PVPVersusData.slots.Count; ++nSearchPVP)
				{
					if(PVPVersusData.slots[nSearchPVP].charIdx == linkInfoContainer[nSearchLink][j].ClassID)
					{
						pvpData = PVPVersusData.slots[nSearchPVP];
					}
				}
				
				GameObject newCharacter = CharacterGenerator.GenerateCharacter(linkInfoContainer[nSearchLink][j], pvpData != null ? pvpData.spirit : null);
				newCharacter.GetComponent<NavMeshAgent>().enabled = false;
				
				Vector3 boxSize = Vector3.zero;
				boxSize.z += (collider as BoxCollider).size.z/2.0f;
				Vector3 posVec = GetPosition(nLinkNo, j, linkInfoContainer[nSearchLink].Count);
				
				newCharacter.transform.parent = this.transform;
				newCharacter.transform.localPosition = boxSize - posVec;
				newCharacter.transform.localEulerAngles = Variable.GetVector3(0, 180, 0);
				
				LDPlayerController newEnemy = null;
				newEnemy = new LDPlayerController();
				newEnemy.skillController = new LDSkillController();
				newEnemy.skillController.Initialize(newEnemy);

				newEnemy.affectorController = new LDAffectorsController();
				newEnemy.affectorController.Initialize(newEnemy);

				newEnemy.SetLDPawnStat(CharacterGenerator.GenerateStatInfo(linkInfoContainer[nSearchLink][j], pvpData));

				int nSlotNum = 0;
				LDSkillProperty skillProperty = null;
				// Takes the first normal-attack skill among the character's skills at or below its
				// evolution grade and registers it at level 1.
				List<RowDataContainer.Char_Skill.DataSegment> belowEvolutionSkills = new List<RowDataContainer.Char_Skill.DataSegment>(TableManager.GetCharSkillsByBelowGrade(linkInfoContainer[nSearchLink][j].Evolution_Group_Index, linkInfoContainer[nSearchLink][j].Evolution_Grade));
				RowDataContainer.Char_Skill.DataSegment[] belowEvolutionSkillsAry = belowEvolutionSkills.ToArray();

				for(int n=0; n<belowEvolutionSkillsAry.Length; ++n)
				{
					if(belowEvolutionSkillsAry[n].SkillType == LD.Protocol.Enum.CharSkillTypeInt.Skill)
					{
						LDSkillProperty targetSkillProperty = new LDSkillProperty(belowEvolutionSkillsAry[n].skill_index, 1);
	                    if(targetSkillProperty.SkillType == SKILL_TYPE.SKILL_NORMALATTACK)
						{
							skillProperty = targetSkillProperty;
							break;
						}
					}
				}

				LDUsableSlotAgent agentNormal = newEnemy.skillController.RegisterEntity(nSlotNum, System.Type.GetType(Util.GetTypeName(skillProperty.TypeClassName)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
				// Slot 0 is always the normal attack; active skills follow from slot 1.
				newEnemy.NormalAttackSlotIndex = nSlotNum;
				agentNormal.SetProperty(skillProperty);
				++nSlotNum;
			
				foreach(string SkillIndex in pvpData.active.Keys)
				{
					// Skill keys arrive as strings and are parsed to numeric indices.
					LDSkillProperty skillProperty1 = new LDSkillProperty(long.Parse(SkillIndex), pvpData.active[SkillIndex].level);
					LDUsableSlotAgent agent = newEnemy.skillController.RegisterEntity(nSlotNum, System.Type.GetType(Util.GetTypeName(skillProperty1.TypeClassName)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
					agent.SetProperty(skillProperty1);
					++nSlotNum;
                }
				
				foreach(string AuraIndex in pvpData.passive.Keys)
				{
					long auraIndex = long.Parse(AuraIndex);
					if(auraIndex == 0)
						continue;
					int auraLevel = pvpData.passive[AuraIndex].level;
					AuraGenerator.GenerateAura(auraIndex, auraLevel, newEnemy);
				}

				// A spirit aura is added only when a spirit exists, its idx is nonzero and its
				// aura level is nonzero.
				if (pvpData.spirit != null)
				{
					if (pvpData.spirit.idx != 0)
					{
						var spiritProperty = new LDSpiritProperty(pvpData.spirit.idx, pvpData.spirit.level);
						if (spiritProperty.Aura_Level != 0)
						{
							AuraGenerator.GenerateAura(spiritProperty.Skill_Aura_ID, spiritProperty.Aura_Level, newEnemy);
						}
					}
				}

				newEnemy.DefaultPosition = posVec;
				LinkTeam.PlayerList.Add(newEnemy);
				
				newEnemy.OnInitialize();
				newEnemy.GetLDPawnStat().Gid = pvpData.gid;
				newEnemy.OnPossess(newCharacter.GetComponent<Pawn>());

				newEnemy.SetPlayerInfoUI(UI_OBJECT.ENEMY_PAWN_INFO_UI);
				
				newEnemy.GetLDPawn().kLocaleChunk.TextureCache();

				newCharacter.GetComponent<NavMeshAgent>().enabled = true;
                newEnemy.bUseAutoSkill = true;
				
				// 팀 대전(배치, 방어력 공격력 연산, 체력 배율)
				if (Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == GAME_MODE.MULTI_PVP)
				{
					// Scaling runs after OnInitialize and possession. Each stat is multiplied by a
					// table constant: if the HP constant were 2, a max HP of 1000 would be applied
					// as 2000.
					newEnemy.GetLDPawnStat().ApplyData(TypeConverter.TYPE.HP, newEnemy.GetLDPawnStat().GetMaxHP() * TableManager.GetFixCByParameter("TEAMPVP_HP_CONSTANT").Value, false);
					newEnemy.GetLDPawnStat().ApplyData(TypeConverter.TYPE.ATK, newEnemy.GetLDPawnStat().GetAttackDamage() * TableManager.GetFixCByParameter("TEAMPVP_ATK_CONSTANT").Value, false);
					newEnemy.GetLDPawnStat().ApplyData(TypeConverter.TYPE.DEF, newEnemy.GetLDPawnStat().GetDefence() *  TableManager.GetFixCByParameter("TEAMPVP_DEF_CONSTANT").Value, false);
				} 
				else
				{
					newEnemy.GetLDPawnStat().ApplyData(TypeConverter.TYPE.HP, newEnemy.GetLDPawnStat().GetMaxHP() * TableManager.GetFixCByParameter("PVP_HP_CONSTANT").Value, false);
					newEnemy.GetLDPawnStat().ApplyData(TypeConverter.TYPE.ATK, newEnemy.GetLDPawnStat().GetAttackDamage() * TableManager.GetFixCByParameter("PVP_ATK_CONSTANT").Value, false);
					newEnemy.GetLDPawnStat().ApplyData(TypeConverter.TYPE.DEF, newEnemy.GetLDPawnStat().GetDefence() * TableManager.GetFixCByParameter("PVP_DEF_CONSTANT").Value, false);
				}
			}
		}
	}

	/// <summary>
	/// Sideways offset for member Count of TotalCount in a row. Even totals use integer division:
	/// with 4 members the offsets are 1, -1, 1, -2. Odd totals center on the middle member: with 3
	/// members they are 2, 0, -2.
	/// </summary>
	public Vector3 GetPosition(int LinkNo, int Count, int TotalCount)
	{
		float posValue = 0;
		
		if(TotalCount % 2 == 0)
		{
			// 짝수
			if(Count % 2 == 1)
				posValue -= Count/3+1;
			else
				posValue += Count/3+1;
		}
		else
			posValue -= 2 * (Count - (TotalCount/2));
		
        // PVP spaces rows twice as far apart, so row 3 sits at z = 6 instead of 3.
        if (Util.IsPVPGame())
        {
            return Variable.GetVector3(posValue, 0, LinkNo * 2);
        }
        else
        {
            return Variable.GetVector3(posValue, 0, LinkNo);
        }
	}

	/// <summary>
	/// Drops both blocks so the path reopens, then raises OnLinkClear from a coroutine after a
	/// zero-second wait instead of inside the death callback.
	/// </summary>
	public void TeamAllDie()
	{
		StartBlock.enabled = false;
		EndBlock.enabled = false;
		
		StartCoroutine(DelayLinkEnd(0));
	}

	/// <summary>
	/// Logs the death under the dead pawn's Gid with the killer's group and skill, plus the elapsed
	/// play time since StartTime, truncated to a whole number.
	/// </summary>
	private void OnPlayerDie(LDPlayerController diePlayer, int KillerGroupIdx, long KillerSkillID)
	{
		Singleton<GameManager>.instance.GamedataManager.AddDeathInfo(diePlayer.GetLDPawnStat().Gid,
		                                                             KillerGroupIdx,
		                                                             KillerSkillID,
		                                                             (long)(Singleton<GameManager>.instance.GamedataManager.GetPlayTime() - StartTime));
	}

	void Update()
	{
		// In the guided intro, every monster's HP is pinned to the friend-monster health every frame,
		// so they cannot be worn down.
		if(Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == GAME_MODE.GUIDED_INTRO)
		{
			// Loops over a copy of the list, so changes to PlayerList do not disturb the loop.
			foreach(LDPlayerController p in LinkTeam.PlayerList.ToArray())
			{
				p.GetLDPawnStat().HP = Singleton<GameManager>.instance.GamedataManager.GetFriendMonsterData().health;
			}
		}
	}
		
	void OnTriggerEnter(Collider other)
	{
		if(bStart == false &&other.gameObject.layer == LayerMask.NameToLayer("Player"))
		{
		}
	}

	/// <summary>
	/// Collects pawn transforms from the other team first, then this team, skipping players without
	/// a pawn. OnUpdateCamera is invoked directly, so it must be assigned beforehand.
	/// </summary>
	public void UpdateCamera(TeamController OtherTeamController)
	{
		List<Transform> allTransforms = new List<Transform>();
		foreach(LDPlayerController p in OtherTeamController.PlayerList)
		{
			if(p.GetPawnTransform() != null)
				allTransforms.Add(p.GetPawnTransform());
		}
		foreach(LDPlayerController p in LinkTeam.PlayerList)
		{
			if(p.GetPawnTransform() != null)
				allTransforms.Add(p.GetPawnTransform());
		}
		OnUpdateCamera(allTransforms.ToArray(), BossPlayerController);
	}

	/// <summary>
	/// Shows boss info, arms the blocks, links the opposing team, primes each player's timers and
	/// sets it idle. Then it initializes the team, ticks each skill controller once, raises
	/// OnLinkStart and records the start time.
	/// </summary>
	public virtual void LinkStart(TeamController OtherTeamController)
	{
		UITransitionor.ShowBossInfoGroup(BossPlayerController);
		
		bStart = true;
		StartBlock.enabled = true;
		EndBlock.enabled = true;
		LinkTeam.OtherTeam = OtherTeamController;

		for(int i = 0; i < LinkTeam.PlayerList.Count; ++i)
		{
			if(Util.IsPVPGame() == false)
			{
				// Outside PVP, each monster gets a random first auto-skill delay between two table
				// bounds and a last-attack time up to one second ahead, staggering their first
				// actions.
				LinkTeam.PlayerList[i].fRemainSkillActivityTime = Util.GetRandomValue(TableManager.GetFixCByParameter("MONSTER_AUTO_MIN_DELAY").Value, TableManager.GetFixCByParameter("MONSTER_AUTO_MAX_DELAY").Value);
				LinkTeam.PlayerList[i].GetLDPawnStat().LastAttackTime = Time.time + Util.GetRandomValue(0, 1f);
			}
			else
			{
				// In PVP, all timers and the normal-attack cooldown are zeroed, so fighters can
				// act at once.
				LinkTeam.PlayerList[i].fRemainSkillActivityTime = 0f;
				LinkTeam.PlayerList[i].GetLDPawnStat().LastAttackTime = 0;
				LinkTeam.PlayerList[i].skillController.GetUsableAgent(LinkTeam.PlayerList[i].NormalAttackSlotIndex).fRemainCoolTime = 0;
			}

			LinkTeam.PlayerList[i].Idle();
		}
		
		LinkTeam.bStartLink = true;
		// Init runs only after every member is idle; each skill controller then gets one Update
		// before OnLinkStart fires.
		LinkTeam.Init();

		for(int i=0; i<LinkTeam.PlayerList.Count; ++i)
			LinkTeam.PlayerList[i].skillController.Update();

		if(LinkTeam.OnLinkStart != null)
			LinkTeam.OnLinkStart();

        // With the auto-clear condition set, every member is given zero HP and killed as by the
        // player team, with killer skill 0.
        if (Singleton<GameManager>.instance.CheckCondition(GameManager.GameCondition.CONDITION_AUTO_CLEAR_LINK))
        {
            for (int i = 0; i < LinkTeam.PlayerList.Count; ++i)
            {
                LinkTeam.PlayerList[i].GetLDPawnStat().HP = 0;
                LinkTeam.PlayerList[i].PlayDie((int)LDPlayerController.EnumTeam.Team_Player, 0);
            }
        }

		// Runs last, so StartTime is stamped after all the setup above.
		SetLinkStartTime();
	}

	/// <summary>
	/// OnLinkClear is optional; nothing happens if it is unset.
	/// </summary>
	IEnumerator DelayLinkEnd(float fTime)
	{
		yield return new WaitForSeconds(fTime);
		if(OnLinkClear != null)
			OnLinkClear();
	}

	/// <summary>
	/// True only between SetLinkStartTime and SetReadyLink while LinkTeam still has members.
	/// </summary>
	public bool IsLinkLive()
	{
		return (bStarted != false && LinkTeam.PlayerList.Count > 0);
	}

	public void SetReadyLink()
	{
		bStarted = false;
	}

	public virtual void SetLinkStartTime()
	{
		bStarted = true;
		StartTime = Singleton<GameManager>.instance.GamedataManager.GetPlayTime();
	}
}
