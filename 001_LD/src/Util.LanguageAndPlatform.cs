/*
 * Static helpers on the shared Util class, most of which read game tables and state through the
 * GameManager singleton. The language choice is saved under the "LD_Language" PlayerPrefs key:
 * SetLanguage writes it, GetLanguage reads it back or falls back to GetDefaultLanguage, and two
 * mirror functions convert between language values and localized display labels. UseSkillSummon
 * builds summoned pawns from the summon table, copies scaled equipment and jewel stats from an
 * optional owner character, registers skills and auras, and then binds every pawn to the
 * summoner's team. Crash text builds up under "CrashInfos" through AddCrashLog until GetCrashLog
 * drains it; the remaining helpers handle notifications, popups, buttons and vector rotation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Util {
    /// <summary>
    /// Finds how many of this material an improvement recipe asks for. Equipment_Improvement is
    /// searched before Materials_Improvement, and within each table the first row whose Material
    /// dictionary holds materialItem.ID wins. A count listed in a later row, or in the second
    /// table, is never reached when an earlier row also lists the ID.
    /// </summary>
    public static int GetMaterialNeedCount(RowDataContainer.ItemList.DataSegment materialItem) {
        RowDataContainer.Equipment_Improvement equipImpSheetData = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "Equipment_Improvement") as RowDataContainer.Equipment_Improvement;
        foreach (RowDataContainer.Equipment_Improvement.DataSegment data in equipImpSheetData.GetDataUnitsToArray()) {
            if (data.Material.ContainsKey(materialItem.ID)) {
                return data.Material[materialItem.ID];
            }
        }

        RowDataContainer.Materials_Improvement meterialImpSheetData = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "Materials_Improvement") as RowDataContainer.Materials_Improvement;
        foreach (RowDataContainer.Materials_Improvement.DataSegment data in meterialImpSheetData.GetDataUnitsToArray()) {
            if (data.Material.ContainsKey(materialItem.ID)) {
                return data.Material[materialItem.ID];
            }
        }

        // Zero is returned when neither table lists the item, so callers cannot tell that case
        // apart from a row that stores 0.
        return 0;
    }

    /// <summary>
    /// Runs the same ordered two-table search as the overload above and returns the first matching
    /// count, or 0.
    /// </summary>
    public static int GetMaterialNeedCount(int groupIndex, RowDataContainer.ItemList.DataSegment materialItem) {
        RowDataContainer.Equipment_Improvement equipImpSheetData = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "Equipment_Improvement") as RowDataContainer.Equipment_Improvement;
        foreach (RowDataContainer.Equipment_Improvement.DataSegment data in equipImpSheetData.GetDataUnitsToArray()) {
            if (data.Material.ContainsKey(materialItem.ID)) {
                return data.Material[materialItem.ID];
            }
        }

        RowDataContainer.Materials_Improvement meterialImpSheetData = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "Materials_Improvement") as RowDataContainer.Materials_Improvement;
        foreach (RowDataContainer.Materials_Improvement.DataSegment data in meterialImpSheetData.GetDataUnitsToArray()) {
            if (data.Material.ContainsKey(materialItem.ID)) {
                return data.Material[materialItem.ID];
            }
        }

        return 0;
    }

    /// <summary>
    /// int.MaxValue marks "never saved", because PlayerPrefs.GetInt returns its default when the
    /// key is missing. The fallback from GetDefaultLanguage is not written back, so every call
    /// repeats that lookup until SetLanguage stores a value.
    /// </summary>
    public static LANGUAGE_TYPE GetLanguage() {
        int iLanguageType = PlayerPrefs.GetInt("LD_Language", int.MaxValue);
        if (iLanguageType == int.MaxValue) {
            iLanguageType = (int)GetDefaultLanguage();
        }
        // Fonts are switched on every call, not only when the language changes, so a caller that
        // only wants the value still reapplies the font set.
        FontManager.SetFontsByLanguage((LANGUAGE_TYPE)iLanguageType);
        return (LANGUAGE_TYPE)iLanguageType;
    }

    /// <summary>
    /// Returns the enum member name of the language GameManager currently holds, for example "KOR",
    /// rather than the saved preference.
    /// </summary>
    public static string GetLanguageString() {
        return EnumUtility.GetEnumNameByType<LANGUAGE_TYPE>(Singleton<GameManager>.instance.CurLanguageType);
    }

    /// <summary>
    /// Maps a language to its localized display label through UI codes; any value without its own
    /// case falls back to the KOR label. GetLanguageByUIString below uses the same code pairs in
    /// reverse, so the two must be edited together.
    /// </summary>
    public static string GetLanguageUIString(LANGUAGE_TYPE type) {
        switch (type) {
            case LANGUAGE_TYPE.KOR:
                return TableManager.ParseUICode("AO_UI_19");
            case LANGUAGE_TYPE.ENG:
                return TableManager.ParseUICode("AO_UI_20");
            case LANGUAGE_TYPE.JPN:
                return TableManager.ParseUICode("AO_UI_23");
            case LANGUAGE_TYPE.CHN:
                return TableManager.ParseUICode("AO_UI_21");
            case LANGUAGE_TYPE.TW:
                return TableManager.ParseUICode("AO_UI_22");
            default:
                return TableManager.ParseUICode("AO_UI_19");
        }
    }

    /// <summary>
    /// Reverses GetLanguageUIString by comparing str against each localized label in turn; an
    /// unmatched string yields KOR. str must be non-null because Equals is called on it. If two
    /// codes ever resolved to the same text, the earlier branch would win.
    /// </summary>
    public static LANGUAGE_TYPE GetLanguageByUIString(string str) {
        if (str.Equals(TableManager.ParseUICode("AO_UI_19"))) {
            return LANGUAGE_TYPE.KOR;
        } else if (str.Equals(TableManager.ParseUICode("AO_UI_20"))) {
            return LANGUAGE_TYPE.ENG;
        } else if (str.Equals(TableManager.ParseUICode("AO_UI_23"))) {
            return LANGUAGE_TYPE.JPN;
        } else if (str.Equals(TableManager.ParseUICode("AO_UI_21"))) {
            return LANGUAGE_TYPE.CHN;
        } else if (str.Equals(TableManager.ParseUICode("AO_UI_22"))) {
            return LANGUAGE_TYPE.TW;
        } else {
            return LANGUAGE_TYPE.KOR;
        }
    }

    /// <summary>
    /// When global language support is off, the language GameManager already holds is kept.
    /// Otherwise the device language decides: Korean, English, Chinese and Japanese map to their
    /// values and every other system language falls to ENG. TW is therefore never chosen here and
    /// can only come from a saved preference.
    /// </summary>
    public static LANGUAGE_TYPE GetDefaultLanguage() {
        if (Singleton<GameManager>.instance.bGlobalLanguage == false) {
            return Singleton<GameManager>.instance.CurLanguageType;
        }

        LANGUAGE_TYPE tempLY = LANGUAGE_TYPE.ENG;
        switch (Application.systemLanguage) {
            case SystemLanguage.Korean:
                tempLY = LANGUAGE_TYPE.KOR;
                break;
            case SystemLanguage.English:
                tempLY = LANGUAGE_TYPE.ENG;
                break;
            case SystemLanguage.Chinese:
                tempLY = LANGUAGE_TYPE.CHN;
                break;
            case SystemLanguage.Japanese:
                tempLY = LANGUAGE_TYPE.JPN;
                break;
        }
        return tempLY;
    }


    /// <summary>
    /// Updates the in-memory language and saves it under the key GetLanguage reads. Fonts are not
    /// changed here; they follow on the next GetLanguage call.
    /// </summary>
    public static void SetLanguage(LANGUAGE_TYPE language) {
        Singleton<GameManager>.instance.CurLanguageType = language;
        PlayerPrefs.SetInt("LD_Language", (int)language);
    }

    /// <summary>
    /// Compares byte by byte: differing lengths return false before any element is read, and the
    /// first mismatching index returns false. Both arrays must be non-null, and two empty arrays
    /// compare equal.
    /// </summary>
    public static bool IsSameValueBytes(byte[] a, byte[] b) {
        if (a.Length != b.Length) {
            return false;
        }

        for (int i = 0; i < a.Length; ++i) {
            if (a[i] != b[i]) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Spawns SummonCount pawns described by the Skill_Summon row SummonIndex and returns their
    /// controllers. Each pawn is placed near the summoner and gets stats from iGrade and iLevel,
    /// plus scaled owner stats when CharInfo is set. It then receives its skills and auras, is
    /// possessed and is activated. A second pass sets the team, initializes each pawn against the
    /// summoner's team controller and applies PVP scaling. An unknown SummonIndex or a SummonCount
    /// of 0 returns an empty array.
    /// </summary>
    public static LDPlayerController[] UseSkillSummon(long SummonIndex, int iGrade, int iLevel, LDPlayerController Summoner, int SummonCount, object CharInfo = null) {
        RowDataContainer.Skill_Summon.DataSegment dataSegment = TableManager.GetSkillSummonByIndex(SummonIndex);

        List<LDPlayerController> RetList = new List<LDPlayerController>();
        if (dataSegment != null) {
            for (int i = 0; i < SummonCount; ++i) {
                LDCharacterProperty property = new LDCharacterProperty(dataSegment.Monster_Index);
                GameObject pawnObj = CharacterGenerator.GenerateCharacter(property, null);
                // The navigation agent stays off while position, scale and rotation are written
                // directly, and it is turned back on only after the controller has possessed the
                // pawn.
                pawnObj.GetComponent<NavMeshAgent>().enabled = false;

                Vector3 SpawnPosAtSummoner = Summoner.GetPawnPosition();

                // Pawns spawn 2 units off the summoner along z: minus z for any non-player team,
                // plus z for the player team.
                if (Summoner.GetLDPawnStat().TeamNumber != (int)LDPlayerController.EnumTeam.Team_Player) {
                    SpawnPosAtSummoner.z -= 2f;
                } else {
                    SpawnPosAtSummoner.z += 2f;
                }
                // Spreads the pawns sideways. For an even count, odd indices go left and even ones
                // go right by i/3 + 1, so 4 pawns get x offsets of +1, -1.33, +1.67 and -2. For an
                // odd count, x shifts by -1.5 * (i - SummonCount/2), so 3 pawns get offsets of
                // +2.25, +0.75 and -0.75.
                if (SummonCount % 2 == 0) {
                    if (i % 2 == 1) {
                        SpawnPosAtSummoner.x -= ((float)i / 3) + 1f;
                    } else {
                        SpawnPosAtSummoner.x += ((float)i / 3) + 1f;
                    }
                } else {
                    SpawnPosAtSummoner.x -= 1.5f * (i - (SummonCount / 2f));
                }

                NavMeshHit hit = new NavMeshHit();
                // Snaps the spot to the nearest navmesh point within 10 units on area mask 1; if
                // no point is found, the unsnapped offset position is used as is.
                if (NavMesh.SamplePosition(SpawnPosAtSummoner, out hit, 10.0f, 1)) {
                    SpawnPosAtSummoner = hit.position;
                }

                pawnObj.transform.position = SpawnPosAtSummoner;
                // The final scale multiplies the character's in-game scale by the summon row's own
                // scale factor, and the pawn faces the same way as the summoner.
                pawnObj.transform.localScale = Vector3.one * property.ingamescale * dataSegment.Monster_Scale;
                pawnObj.transform.eulerAngles = Summoner.GetPawnTransform().eulerAngles;

                LDPlayerController pawnController = new LDPlayerController();

                // The skill and affector controllers are created and bound before stats and skills
                // are added, because skill registration below goes through skillController.
                pawnController.skillController = new LDSkillController();
                pawnController.skillController.Initialize(pawnController);
                pawnController.affectorController = new LDAffectorsController();
                pawnController.affectorController.Initialize(pawnController);

                pawnController.SetLDPawnStat(CharacterGenerator.GenerateStatInfo(property, iGrade, iLevel));
                pawnController.GetLDPawnStat().SummonerGroupIdx = Summoner.GetLDPawnStat().GroupIdx;

                // Owner stats are copied only when CharInfo is given. A non-null CharInfo must be
                // an LD.Character, whose property comes from its group and grade, or an
                // LD.Opponent.Character, whose property comes from its character index, because
                // the switch reads heroProperty without a null check.
                if (CharInfo != null) {
                    LD.Character myHero = null;
                    LD.Opponent.Character enemyHero = null;
                    LDCharacterProperty heroProperty = null;
                    if (CharInfo is LD.Character) {
                        myHero = CharInfo as LD.Character;
                        heroProperty = new LDCharacterProperty(myHero.charGrp, myHero.grade);
                    } else if (CharInfo is LD.Opponent.Character) {
                        enemyHero = CharInfo as LD.Opponent.Character;
                        heroProperty = new LDCharacterProperty(enemyHero.charIdx);
                    }

                    // HERO owners take their parts from the basic-parts rows of their evolution
                    // group, while FELLOW owners use part IDs 1 to 6. Any other character type
                    // adds no owner stats.
                    switch ((CHARACTER_TYPE)heroProperty.Hero) {
                        case CHARACTER_TYPE.HERO:
                        RowDataContainer.Char_BasicParts.DataSegment[] charBasicParts = TableManager.GetCharBasicPartsByGroupID(heroProperty.Evolution_Group_Index);
                        for (int j = 0; j < charBasicParts.Length; ++j) {
                            RowDataContainer.Equipment_Parts.DataSegment equipPartData = TableManager.GetEquipmentPartsByPartID(charBasicParts[j].PartsCategory);
                            // For each part, the owner's upgrade result plus advance result is
                            // multiplied by the summon's Equipment_C and applied to the part's
                            // stat. For example, an upgrade result of 100, an advance result of 20
                            // and an Equipment_C of 0.5 give the summon 60 of that stat.
                            int statValue = GetEquipPartDataStatValue(heroProperty, equipPartData.StatC);
                            float statResultValue = 0f;
                            Dictionary<string, LD.Character.Equip> items = null;
                            if (myHero != null) {
                                statResultValue = GetEquipPartDataResultValue(myHero, charBasicParts[j].PartsCategory, statValue, equipPartData.UpgradeIndex);
                                statResultValue += GetEquipAdvanceResultValue(myHero, charBasicParts[j].PartsCategory, statValue);
                                items = myHero.items;
                            } else if (enemyHero != null) {
                                statResultValue = GetEquipPartDataResultValue(enemyHero, charBasicParts[j].PartsCategory, statValue, equipPartData.UpgradeIndex);
                                statResultValue += GetEquipAdvanceResultValue(enemyHero, charBasicParts[j].PartsCategory, statValue);
                                items = enemyHero.items;
                            }
                            statResultValue *= dataSegment.Equipment_C;
                            pawnController.GetLDPawnStat().ApplyData(TypeConverter.ConvertType(equipPartData.StatC), statResultValue);

                            // Jewels are looked up in the owner's items with the part category as
                            // a string key. A socketed jewel adds its main and sub stats, scaled
                            // by Jewel_Main_C and Jewel_Sub_C, only when its EnchantStatus row
                            // exists. It adds each extra enchant stat, scaled by Jewel_Enchant_C,
                            // only when that EnchantAbility row exists.
                            if (items != null) {
                                if (items.ContainsKey(charBasicParts[j].PartsCategory.ToString())) {
                                    if (items[charBasicParts[j].PartsCategory.ToString()].jewel != null) {
                                        LD.Jewel jewel = items[charBasicParts[j].PartsCategory.ToString()].jewel;

                                        RowDataContainer.EnchantStatus.DataSegment enchantStatusData = TableManager.GetEnchantStatusByID(jewel.idx);
                                        if (enchantStatusData != null) {
                                            statResultValue = GetJewelDataMainResultValue(enchantStatusData, jewel.grade, jewel.level, jewel.superGrade);
                                            statResultValue *= dataSegment.Jewel_Main_C;
                                            pawnController.GetLDPawnStat().ApplyData(TypeConverter.ConvertType(enchantStatusData.Ability_Status), statResultValue);

                                            statResultValue = GetJewelDataSubResultValue(enchantStatusData, jewel.grade, jewel.level, jewel.superGrade);
                                            statResultValue *= dataSegment.Jewel_Sub_C;
                                            pawnController.GetLDPawnStat().ApplyData(TypeConverter.ConvertType(enchantStatusData.SubAbility_Status), statResultValue);
                                        }

                                        for (int k = 0; k < jewel.stats.Count; ++k) {
                                            RowDataContainer.EnchantAbility.DataSegment enchantAbilityData = TableManager.GetEnchantAbilityByIndex(jewel.stats[k]);
                                            if (enchantAbilityData != null) {
                                                statResultValue = GetJewelDataAddStatResultValue(enchantAbilityData, jewel.superGrade);
                                                statResultValue *= dataSegment.Jewel_Enchant_C;
                                                pawnController.GetLDPawnStat().ApplyData(TypeConverter.ConvertType(enchantAbilityData.Status), statResultValue);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                        case CHARACTER_TYPE.FELLOW:
                        // Fellows use the fixed part IDs 1 through 6 with the same stat and jewel
                        // steps as heroes, and the numeric ID is turned into the items key.
                        for (int equipPartID = 1; equipPartID < 7; ++equipPartID) {
                            RowDataContainer.Equipment_Parts.DataSegment equipPartData = TableManager.GetEquipmentPartsByPartID(equipPartID);
                            int statValue = GetEquipPartDataStatValue(heroProperty, equipPartData.StatC);
                            float statResultValue = 0f;
                            Dictionary<string, LD.Character.Equip> items = null;
                            if (myHero != null) {
                                statResultValue = GetEquipPartDataResultValue(myHero, equipPartID, statValue, equipPartData.UpgradeIndex);
                                statResultValue += GetEquipAdvanceResultValue(myHero, equipPartID, statValue);
                                items = myHero.items;
                            } else if (enemyHero != null) {
                                statResultValue = GetEquipPartDataResultValue(enemyHero, equipPartID, statValue, equipPartData.UpgradeIndex);
                                statResultValue += GetEquipAdvanceResultValue(enemyHero, equipPartID, statValue);
                                items = enemyHero.items;
                            }
                            statResultValue *= dataSegment.Equipment_C;
                            pawnController.GetLDPawnStat().ApplyData(TypeConverter.ConvertType(equipPartData.StatC), statResultValue);

                            if (items != null) {
                                if (items.ContainsKey(equipPartID.ToString())) {
                                    if (items[equipPartID.ToString()].jewel != null) {
                                        LD.Jewel jewel = items[equipPartID.ToString()].jewel;

                                        RowDataContainer.EnchantStatus.DataSegment enchantStatusData = TableManager.GetEnchantStatusByID(jewel.idx);
                                        if (enchantStatusData != null) {
                                            statResultValue = GetJewelDataMainResultValue(enchantStatusData, jewel.grade, jewel.level, jewel.superGrade);
                                            statResultValue *= dataSegment.Jewel_Main_C;
                                            pawnController.GetLDPawnStat().ApplyData(TypeConverter.ConvertType(enchantStatusData.Ability_Status), statResultValue);

                                            statResultValue = GetJewelDataSubResultValue(enchantStatusData, jewel.grade, jewel.level, jewel.superGrade);
                                            statResultValue *= dataSegment.Jewel_Sub_C;
                                            pawnController.GetLDPawnStat().ApplyData(TypeConverter.ConvertType(enchantStatusData.SubAbility_Status), statResultValue);
                                        }

                                        for (int k = 0; k < jewel.stats.Count; ++k) {
                                            RowDataContainer.EnchantAbility.DataSegment enchantAbilityData = TableManager.GetEnchantAbilityByIndex(jewel.stats[k]);
                                            if (enchantAbilityData != null) {
                                                statResultValue = GetJewelDataAddStatResultValue(enchantAbilityData, jewel.superGrade);
                                                statResultValue *= dataSegment.Jewel_Enchant_C;
                                                pawnController.GetLDPawnStat().ApplyData(TypeConverter.ConvertType(enchantAbilityData.Status), statResultValue);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    }
                }

                // skillIndex counts only registered skills, so zero entries in Monster_Skill are
                // skipped without leaving gaps in the slot numbers.
                int skillIndex = 0;
                foreach (long skillID in dataSegment.Monster_Skill) {
                    if (skillID == 0) {
                        continue;
                    }

                    RowDataContainer.Skills.DataSegment SkillsData = TableManager.GetSkillBySkillID(skillID);
                    RowDataContainer.Skills_Apply.DataSegment SkillsApplyData = TableManager.GetSkillApplyByApplyID(SkillsData.ApplyID);

                    // Normal attacks always register at level 1; every other skill type takes the
                    // summon's iLevel.
                    int skillLevel = 1;

                    if (SkillsApplyData.Type != SKILL_TYPE.SKILL_NORMALATTACK) {
                        skillLevel = iLevel;
                    }

                    LDSkillProperty skillProperty = new LDSkillProperty(skillID, skillLevel);

                    // The agent class is resolved by name from the skill property, and the
                    // returned entity is cast to LDUsableSlotAgent before the property is set on
                    // it.
                    LDUsableSlotAgent Skill = pawnController.skillController.RegisterEntity(skillIndex, Type.GetType(skillProperty.TypeClassName), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
                    Skill.SetProperty(skillProperty);

                    skillIndex++;
                }

                // The aura list is optional; each non-zero aura ID in it is generated at the
                // summon's iLevel.
                if (dataSegment.Monster_Aura_Skill != null) {
                    foreach (long nAuraSkill in dataSegment.Monster_Aura_Skill) {
                        if (nAuraSkill != 0) {
                            int auraLevel = iLevel;
                            AuraGenerator.GenerateAura(nAuraSkill, auraLevel, pawnController);
                        }
                    }
                }

                // The order from here matters. The spawn point becomes the default position, the
                // controller joins the summoner's team spawn list, it initializes, its Gid is
                // cleared to 0, and only then does it possess the Pawn component on the generated
                // object.
                pawnController.DefaultPosition = SpawnPosAtSummoner;
                Summoner.TController.SpawnedList.Add(pawnController);
                pawnController.OnInitialize();

                pawnController.GetLDPawnStat().Gid = 0;
                pawnController.OnPossess(pawnObj.GetComponent<Pawn>());

                // Only summons from a non-player team get an overhead info UI: grade 3 and above
                // use the elite variant, and lower grades use the ordinary enemy one.
                if (Summoner.GetLDPawnStat().TeamNumber != (int)LDPlayerController.EnumTeam.Team_Player) {
                    if (iGrade >= 3) {
                        pawnController.SetPlayerInfoUI(UI_OBJECT.ELITE_PAWN_INFO_UI);
                    } else {
                        pawnController.SetPlayerInfoUI(UI_OBJECT.ENEMY_PAWN_INFO_UI);
                    }
                }

                pawnObj.GetComponent<NavMeshAgent>().enabled = true;
                pawnController.GetLDPawn().kLocaleChunk.TextureCache();

                pawnController.bUseAutoSkill = true;
                pawnObj.SetActive(true);

                // A Summon_Effect that is empty or "0" means no effect. Otherwise a pooled prefab
                // is loaded at a far-off point and then attached to the pawn's locator.
                if (!string.IsNullOrEmpty(dataSegment.Summon_Effect) && dataSegment.Summon_Effect != "0") {
                    GameObject obj = LDResourceManager.LoadBundlePrefabUsingPool(dataSegment.Summon_Effect, new Vector3(1000.0f, 0f, 1000.0f), Quaternion.Euler(Vector3.one));
                    if (obj != null) {
                        pawnController.GetLDPawn().EFXAttachToLocator(obj);
                    }
                }

                RetList.Add(pawnController);
            }

            // This second pass runs after every pawn exists. Skill UI registration is switched
            // off, the team number is copied from the summoner's team controller, and each
            // controller is initialized, told its skills are complete and set idle.
            for (int i = 0; i < RetList.Count; ++i) {
                RetList[i].bRegistSkillUI = false;
                RetList[i].GetLDPawnStat().TeamNumber = Summoner.TController.TeamNumber;
                RetList[i].Init(Summoner.TController);
                RetList[i].skillController.AddSkillDone();
                RetList[i].Idle();

                // In PVP modes, each summon's HP, attack and defence get an extra application
                // equal to the current value times a table constant. MULTI_PVP reads the TEAMPVP
                // constants, and the other PVP modes read the PVP ones.
                if (IsPVPGame()) {
                    if (Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == GAME_MODE.MULTI_PVP) {
                        RetList[i].GetLDPawnStat().ApplyData(TypeConverter.TYPE.HP, RetList[i].GetLDPawnStat().GetMaxHP() * TableManager.GetFixCByParameter("TEAMPVP_HP_CONSTANT").Value, false);
                        RetList[i].GetLDPawnStat().ApplyData(TypeConverter.TYPE.ATK, RetList[i].GetLDPawnStat().GetAttackDamage() * TableManager.GetFixCByParameter("TEAMPVP_ATK_CONSTANT").Value, false);
                        RetList[i].GetLDPawnStat().ApplyData(TypeConverter.TYPE.DEF, RetList[i].GetLDPawnStat().GetDefence() * TableManager.GetFixCByParameter("TEAMPVP_DEF_CONSTANT").Value, false);
                    } else {
                        RetList[i].GetLDPawnStat().ApplyData(TypeConverter.TYPE.HP, RetList[i].GetLDPawnStat().GetMaxHP() * TableManager.GetFixCByParameter("PVP_HP_CONSTANT").Value, false);
                        RetList[i].GetLDPawnStat().ApplyData(TypeConverter.TYPE.ATK, RetList[i].GetLDPawnStat().GetAttackDamage() * TableManager.GetFixCByParameter("PVP_ATK_CONSTANT").Value, false);
                        RetList[i].GetLDPawnStat().ApplyData(TypeConverter.TYPE.DEF, RetList[i].GetLDPawnStat().GetDefence() * TableManager.GetFixCByParameter("PVP_DEF_CONSTANT").Value, false);
                    }
                }
            }
        }

        return RetList.ToArray();
    }

    /// <summary>
    /// A dungeonMode of -1 means the current mode is read from GamedataManager. PVP, MULTI_PVP and
    /// SPIRIT_SANCTUM count as PVP; every other mode does not.
    /// </summary>
    public static bool IsPVPGame(int dungeonMode = -1) {
        if (dungeonMode == -1) {
            dungeonMode = Singleton<GameManager>.instance.GamedataManager.GetDungeonMode();
        }

        switch (dungeonMode) {
            case GAME_MODE.PVP:
            case GAME_MODE.MULTI_PVP:
            case GAME_MODE.SPIRIT_SANCTUM:
            return true;
            default:
            return false;
        }
    }

    /// <summary>
    /// Returns true when some skill or aura unlocked at or below the character's grade can still be
    /// raised. It always returns false while the tutorial blocks the skill upgrade button.
    /// </summary>
    public static bool HasLevelUpSkill(LD.Character character) {
        if (Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.SKILL_UPGRADE_BUTTON) == false) {
            return false;
        }

        RowDataContainer.Char_Skill.DataSegment[] charSkillsDataSegment = TableManager.GetCharSkillsByBelowGrade(character.charGrp, character.grade);
        foreach (RowDataContainer.Char_Skill.DataSegment charSkillDataSegment in charSkillsDataSegment) {
            // A stored level of 0 is read as 1. Entries at or above their max level are skipped,
            // and so are normal attacks. Entry types other than skill and aura keep level 0 and
            // never count.
            int myCharSkillLv = 0;
            if (charSkillDataSegment.SkillType == LD.Protocol.Enum.CharSkillTypeInt.Skill) {
                myCharSkillLv = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(character.charGrp, charSkillDataSegment.skill_index);
                myCharSkillLv = myCharSkillLv == 0 ? 1 : myCharSkillLv;
                if (myCharSkillLv >= TableManager.GetSkillMaxLevel(charSkillDataSegment.skill_index)) {
                    continue;
                }

                LDSkillProperty skillProperty = new LDSkillProperty(charSkillDataSegment.skill_index, myCharSkillLv);
                if (skillProperty.SkillType == SKILL_TYPE.SKILL_NORMALATTACK) {
                    continue;
                }
            } else if (charSkillDataSegment.SkillType == LD.Protocol.Enum.CharSkillTypeInt.Aura) {
                myCharSkillLv = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterAuraLevel(character.charGrp, charSkillDataSegment.skill_index);
                myCharSkillLv = myCharSkillLv == 0 ? 1 : myCharSkillLv;
                if (myCharSkillLv >= TableManager.GetAuraMaxLevel(charSkillDataSegment.skill_index)) {
                    continue;
                }
            }

            // An upgrade is possible when the skill level is below the character level. A level-10
            // character with an unlearned skill, read as level 1, returns true; one whose skills
            // all sit at level 10 does not.
            if (myCharSkillLv != 0 && myCharSkillLv < character.level) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Sorts an attack cooldown into three labels: at most 1 gives Ability_UI_53, under 2 gives
    /// Ability_UI_54, and 2 or more gives Ability_UI_55. For example, 1.5 maps to the middle label.
    /// </summary>
    public static string GetAttackSpeedParse(float fAttackCoolDown) {
        if (fAttackCoolDown <= 1f) {
            return TableManager.ParseUICode("Ability_UI_53");
        } else if (fAttackCoolDown < 2f) {
            return TableManager.ParseUICode("Ability_UI_54");
        }
        return TableManager.ParseUICode("Ability_UI_55");
    }

    /// <summary>
    /// Schedules a local push notification alertTime seconds from now. It does nothing unless the
    /// platform type is WELMEZA.
    /// </summary>
    public static void SetNoti(string title, string message, int alertTime, int alertIndex) {
        Debug.Log("SetNoti : " + title + " alertTime =" + alertTime + ", alertIndex =" + alertIndex);

        if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA) {
            // For Korean only, a push that would fire inside the night window is moved. If the
            // fire hour is at or past NIGHT_PUSH_LIMIT_TIME_1, it moves to NIGHT_PUSH_LIMIT_TIME_2
            // o'clock the next day; if the hour is at or before NIGHT_PUSH_LIMIT_TIME_2, it moves
            // to that hour the same day. With table values of 21 and 8, a push due at 23:10 moves
            // to 08:00 the next day, and one due at 03:00 moves to 08:00 that morning.
            if (Singleton<GameManager>.instance.CurLanguageType == LANGUAGE_TYPE.KOR) {
                DateTime setTime = DateTime.Now;
                setTime = setTime.AddSeconds(alertTime);
                if (setTime.Hour >= TableManager.GetFixCByParameter("NIGHT_PUSH_LIMIT_TIME_1").Value) {
                    DateTime newSetTime = new DateTime(setTime.Year, setTime.Month, setTime.Day, (int)TableManager.GetFixCByParameter("NIGHT_PUSH_LIMIT_TIME_2").Value, 0, 0);
                    newSetTime = newSetTime.AddDays(1);
                    // The delay is measured again from the current time, so alertTime becomes the
                    // number of seconds until the shifted moment.
                    alertTime = (int)(newSetTime - DateTime.Now).TotalSeconds;
                } else if (setTime.Hour <= TableManager.GetFixCByParameter("NIGHT_PUSH_LIMIT_TIME_2").Value) {
                    DateTime newSetTime = new DateTime(setTime.Year, setTime.Month, setTime.Day, (int)TableManager.GetFixCByParameter("NIGHT_PUSH_LIMIT_TIME_2").Value, 0, 0);
                    alertTime = (int)(newSetTime - DateTime.Now).TotalSeconds;
                }
            }
            // The possibly shifted delay goes to the native Android helper; for other languages,
            // alertTime passes through unchanged.
            DradevoAndroidNativeUtil.SetNoti(title, message, alertTime, alertIndex);
        }
    }

    /// <summary>
    /// Cancels the scheduled notification with this index, and like SetNoti it acts only on the
    /// platform type checked below.
    /// </summary>
    public static void RemoveNoti(int alertIndex) {
        Debug.Log("RemoveNoti : alertIndex =" + alertIndex);

        if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA) {
            DradevoAndroidNativeUtil.RemoveNoti(alertIndex);
        }
    }

    public static void RemoveAllBadge() {
        if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA) {
        }
    }

    /// <summary>
    /// Opens the requested profile view only when the user has exactly one service registered; with
    /// none or several, nothing is shown.
    /// </summary>
    public static void ShowDradevoUI(DradevoProfileViewType viewType) {
        if (DradevoUser.Instance.Services != null && DradevoUser.Instance.Services.Count == 1) {
            DradevoSessionManager.ShowViewByType(viewType);
        }
    }

    /// <summary>
    /// Logs out of the SDK session and restarts the game. GameManager.bTryLogout is set before
    /// anything else, so later calls return at once while it stays set. Nothing in this method
    /// clears it, even when no session is open and no logout runs.
    /// </summary>
    public static void DradevoLogout(bool IsPGSLogout = true) {
        if (GameManager.bTryLogout) {
            return;
        }

        GameManager.bTryLogout = true;

        Debug.Log("=================> KB LOG ##003");

        if (Welmeza.DradevoManager.Instance.PluginManager != null && DradevoSessionManager.isOpened()) {
            Debug.Log("==> Logout");
            // Everything after the logout result runs inside this callback. It optionally clears
            // the saved game-service login flag and starts a sign-out without waiting for its
            // result, then loads the "ReStart" scene.
            DradevoSessionManager.Logout((state, exception) => {
                Debug.Log("<== Logout : state =" + state + ", exception =" + exception);

                if (IsPGSLogout) {
                    PlayerPrefs.SetInt("GooglePGSLogin", 0);
                    Welmeza.PlayGameService.DradevoPlayGameService.SignOut((bool bResult, DradevoException exceptionT) => {
                    });
                }

                Debug.Log("=================> KB LOG ##004");
                Singleton<GameManager>.instance.SceneManager.LoadLevel("ReStart");
                Debug.Log("=================> KB LOG ##005");
            });
        }
        Debug.Log("=================> KB LOG ##007");
    }

    /// <summary>
    /// A network indicator is shown while the click-wrap view is open. The callback removes it
    /// whether or not the view succeeded, then tries to open the account management view, which
    /// ShowDradevoUI shows only for a single registered service.
    /// </summary>
    public static void ShowClickWrap() {
        Singleton<GameManager>.instance.NetworkManager.AddIndicator((int)NETWORK_COMM_TYPE.OTHER);
        DradevoSessionManager.ShowClickWrap((success, exception) => {
            Singleton<GameManager>.instance.NetworkManager.RemoveIndicator();
            ShowDradevoUI(DradevoProfileViewType.DradevoProfileManageAccount);
        });
    }

    /// <summary>
    /// Returns the given name unchanged.
    /// </summary>
    public static string GetTypeName(string TypeName) {
        return TypeName;
    }

    /// <summary>
    /// Drains both crash sources into one string. Each pending Unity crash report is formatted as
    /// date.time : text and removed, then the text saved by AddCrashLog is appended and cleared. A
    /// non-empty result is prefixed with the device's unique identifier, and when nothing is stored
    /// an empty string comes back. Each report is therefore returned only once.
    /// </summary>
    public static string GetCrashLog() {
        string data = string.Empty;
        foreach (CrashReport r in CrashReport.reports) {
            data += r.time.ToShortDateString() + "." + r.time.ToShortTimeString() + " : " + r.text + "\n";
            r.Remove();
        }

        data += PlayerPrefs.GetString("CrashInfos", string.Empty);
        PlayerPrefs.SetString("CrashInfos", string.Empty);

        if (!string.IsNullOrEmpty(data)) {
            data = SystemInfo.deviceUniqueIdentifier + " : " + data;
        }
        return data;
    }

    /// <summary>
    /// Appends strData to the stored crash text, adding "//" as a separator only when text already
    /// exists, so "A" followed by "B" stores "A//B". Null or empty input is ignored. Any exception
    /// while reading or writing PlayerPrefs shows the restart error popup instead.
    /// </summary>
    public static void AddCrashLog(string strData) {
        if (string.IsNullOrEmpty(strData)) {
            return;
        }

        try {
            string strCrashData = PlayerPrefs.GetString("CrashInfos", string.Empty);
            if (!string.IsNullOrEmpty(strCrashData)) {
                strCrashData += "//";
            }

            strCrashData += strData;

            PlayerPrefs.SetString("CrashInfos", strCrashData);
        } catch (System.Exception) {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Login_Error_Restart");
        }
    }

    /// <summary>
    /// Shows the notification panel only in the lobby or in game; in any other app state the
    /// message is dropped, not queued. The two functions below follow the same rule.
    /// </summary>
    public static void Notification(string strData) {
        if (Singleton<GameManager>.instance.AppStateManager.GetAppState() == AppStateManager.APP_STATE.APP_STATE_LOBBY || Singleton<GameManager>.instance.AppStateManager.GetAppState() == AppStateManager.APP_STATE.APP_STATE_GAME) {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.NOTIFICATION_PANEL, strData);
        }
    }

    public static void DailyQuestNotification(string strData, int Count, int Total) {
        if (Singleton<GameManager>.instance.AppStateManager.GetAppState() == AppStateManager.APP_STATE.APP_STATE_LOBBY || Singleton<GameManager>.instance.AppStateManager.GetAppState() == AppStateManager.APP_STATE.APP_STATE_GAME) {
            // The daily-quest panel receives its text, progress count and total packed into one
            // object array.
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.DAILY_QUEST_NOTIFICATION_PANEL, new object[] { strData, Count, Total });
        }
    }

    public static void ChatNotification(string strData) {
        if (Singleton<GameManager>.instance.AppStateManager.GetAppState() == AppStateManager.APP_STATE.APP_STATE_LOBBY || Singleton<GameManager>.instance.AppStateManager.GetAppState() == AppStateManager.APP_STATE.APP_STATE_GAME) {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHAT_NOTIFICATION_PANEL, strData);
        }
    }

    /// <summary>
    /// Applies the enabled state in three ways: the button's visual state, an optional alpha of 1
    /// or 0.4 on a UIWidget that is added when missing, and the collider, which is switched so a
    /// disabled button stops taking touches.
    /// </summary>
    public static void SetButtonStatus(UIButton kButton, bool bEnable, bool bAlphaControl = false) {
        kButton.state = bEnable ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled;
        if (bAlphaControl) {
            UIWidget kWidget = kButton.GetComponent<UIWidget>();
            if (kWidget == null) {
                kWidget = kButton.gameObject.AddComponent<UIWidget>();
            }

            kWidget.alpha = bEnable ? 1f : 0.4f;
        }
        Collider kCollider = kButton.GetComponent<Collider>();
        if (kCollider != null) {
            kCollider.enabled = bEnable;
        }
    }

    /// <summary>
    /// Works through a queue of checks one popup at a time. The head item shows a message popup, or
    /// a buy popup if it has only a buy code. On OK, its callback runs once, the head is removed
    /// and the next item is processed; if the head's stop flag is set, the rest of the list is
    /// cleared instead. The cancel handler is null, so cancelling does nothing further. An empty
    /// list does nothing.
    /// </summary>
    public static void ProcessLDMessageCheckData(List<LDMessageCheckData> checkDataList) {
        if (checkDataList.Count > 0) {
            if (checkDataList[0].MessageCode != null) {
                // The callback reads checkDataList[0] when OK is pressed, not when the popup
                // opens, so nothing else may change the list while a popup is showing.
                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode(checkDataList[0].MessageCode, checkDataList[0].replaceDatas, () => {
                    if (checkDataList[0].OkCallback != null) {
                        checkDataList[0].OkCallback();
                        checkDataList[0].OkCallback = null;
                    }

                    bool stop = checkDataList[0].isOkClickCheckStop;
                    checkDataList.RemoveAt(0);
                    if (!stop) {
                        ProcessLDMessageCheckData(checkDataList);
                    } else {
                        checkDataList.Clear();
                    }
                }, null);
            } else if (checkDataList[0].MessageBuyCode != null) {
                Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode(checkDataList[0].MessageBuyCode, checkDataList[0].currencyType, checkDataList[0].price, checkDataList[0].replaceDatas, () => {
                    if (checkDataList[0].OkCallback != null) {
                        checkDataList[0].OkCallback();
                        checkDataList[0].OkCallback = null;
                    }

                    bool stop = checkDataList[0].isOkClickCheckStop;
                    checkDataList.RemoveAt(0);
                    if (!stop) {
                        ProcessLDMessageCheckData(checkDataList);
                    } else {
                        checkDataList.Clear();
                    }
                }, null);
            } else {
                // An item with neither code runs its callback directly and then clears the whole
                // list, ending the queue. If it has no callback, nothing runs and the list is left
                // as it is.
                if (checkDataList[0].OkCallback != null) {
                    checkDataList[0].OkCallback();
                    checkDataList[0].OkCallback = null;
                    checkDataList.Clear();
                }
            }
        }
    }

    public static int GetVersionCode() {
        // Reads the installed package's versionCode through JNI, going from the current Unity
        // activity to Android's PackageManager.
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        if (currentActivity == null) return -1;    // no activity (not on a device): the code cannot be read (LogoPanel)
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        var packageName = currentActivity.Call<string>("getPackageName");
        AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, 0);
        return packageInfo.Get<int>("versionCode");
    }

    /// <summary>
    /// Rotates v in place about the x axis by an angle in radians: y' = cos*y + sin*z and z' =
    /// cos*z - sin*y. A quarter turn takes (0, 1, 0) to (0, 0, -1).
    /// </summary>
    public static void RotateX(ref Vector3 v, float angle) {
        float sinus = Mathf.Sin(angle);
        float cosinus = Mathf.Cos(angle);
        // The old components are kept because both new components depend on both of them.
        float prevY = v.y;
        float prevZ = v.z;

        v.y = cosinus * prevY + sinus * prevZ;
        v.z = cosinus * prevZ - sinus * prevY;
    }

    /// <summary>
    /// Rotates about the y axis the same way: x' = cos*x + sin*z and z' = cos*z - sin*x. With an
    /// angle of π/2, (1, 0, 0) becomes (0, 0, -1).
    /// </summary>
    public static void RotateY(ref Vector3 v, float angle) {
        float sinus = Mathf.Sin(angle);
        float cosinus = Mathf.Cos(angle);
        float prevX = v.x;
        float prevZ = v.z;

        v.x = cosinus * prevX + sinus * prevZ;
        v.z = cosinus * prevZ - sinus * prevX;
    }

    /// <summary>
    /// Rotates about the z axis the same way: x' = cos*x + sin*y and y' = cos*y - sin*x. With an
    /// angle of π/2, (1, 0, 0) becomes (0, -1, 0).
    /// </summary>
    public static void RotateZ(ref Vector3 v, float angle) {
        float sinus = Mathf.Sin(angle);
        float cosinus = Mathf.Cos(angle);
        float prevX = v.x;
        float prevY = v.y;

        v.x = cosinus * prevX + sinus * prevY;
        v.y = cosinus * prevY - sinus * prevX;
    }

    /// <summary>
    /// Converts the current market to the numeric code sent to the server. PlayStore is 1 and
    /// AppStore is 2, while GoogleStore and any unlisted market share the default case and give 0.
    /// </summary>
    public static int GetServerMarketTpye() {
        switch (Singleton<GameManager>.instance.CurMarketType) {
            default:
            case MARKET_TYPE.GoogleStore:
                return 0;
            case MARKET_TYPE.AppStore:
                return 2;
            case MARKET_TYPE.PlayStore:
                return 1;
        }
    }
}
