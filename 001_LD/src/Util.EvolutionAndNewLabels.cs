/*
 * Decides when the UI should show NEW badges and upgrade prompts for characters, equipment parts
 * and menu buttons, and supplies lookups for jewel icon names, attribute colors and difficulty
 * labels. The equipment checks share one gate (tutorial button unlocked, visit-character detail
 * panel closed, character present with grade above zero) and then compare the part's level against
 * the table's NeedUpgradeValue. Material checks go through AddNeedMaterialEvolDic, which turns any
 * shortage of a craftable material into demand on its recipe children, recursively, building a
 * plan that callers compare against owned stock. Label checks walk parts 1 to 6 and sorted
 * character lists and return true at the first hit. GetEquipmentAllEvolutionPartsList fills and
 * returns the shared static EvolAblePartList, so each call overwrites the previous result.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using LD;
using RowDataContainer;

/// <summary>
/// Util.
/// </summary>
public partial class Util
{
		/// <summary>
		/// Returns true only when every gate passes: the tutorial button is unlocked, the
		/// visit-character detail panel is closed, the character exists with grade above zero, the
		/// level reaches NeedUpgradeValue, and the materials are available. With isCheckChild
		/// false, each material must be owned directly; with true, a shortage of a craftable
		/// material may be covered by crafting it from its recipe children.
		/// </summary>
		public static bool EquipmentEvolutionAbleCheack(int charGrp, int partsCategory, int grade, int level, bool isCheckChild = false)
		{
				//装備推奨強化可能かを調べる
				//チュートリアル中はfalse
				if (!Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.EQUIP_EVOLUTION_BUTTON))
				{
						return false;
				}

				if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.VISIT_CHARACTER_DETAIL_PANEL) != null)
				{
						return false;
				}

				//進化していないキャラは進化不可
				if(Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGrp) == null
				   || Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGrp).grade <= 0)
				{
						return false;
				}

				//強化が可能か
				RowDataContainer.Equipment_Improvement.DataSegment equipmentImpData = TableManager.GetEquipmentImprovement(charGrp, partsCategory, grade);
				//レベルは足りているか
				if (level < equipmentImpData.NeedUpgradeValue)
				{
						return false;
				}

				//必要なアイテムは揃っているか
				if (!isCheckChild)
				{
						//玉の下位素材確認なし
						foreach (long key in equipmentImpData.Material.Keys)
						{
								//下位の素材アイテムをまず取得
								int needCount = equipmentImpData.Material[key];
								// A null item from GetAccItemByItemID counts as zero owned.
								LD.Item item = Singleton<GameManager>.instance.NetdataManager.GetAccItemByItemID(key);
								int itemCount = (item == null ? 0 : item.count);
								//1つでも素材が足りなかったら強化不能
								if (itemCount < needCount)
								{
										return false;
								}
						}
				}
				else
				{
						//玉の下位素材確認あり（個数はAccItemのみで考える）
						Dictionary<long, MaterialItem> MaterialEvolDic = new Dictionary<long, MaterialItem>();
						// All requirements are merged into one plan, so a material shared by
						// several requirements is counted once, with its total demand.
						foreach (long key in equipmentImpData.Material.Keys)
						{
								int needCount = equipmentImpData.Material[key];
								AddNeedMaterialEvolDic(MaterialEvolDic, key, needCount);
						}

						// AddNeedMaterialEvolDic never lets a craftable entry's useCount exceed
						// owned stock and pushes the excess onto its children, so only entries for
						// items without a recipe can fail this comparison.
						foreach (long key in MaterialEvolDic.Keys)
						{
								int itemCount = Singleton<GameManager>.instance.NetdataManager.GetAccItemCountByItemID(key);

								//1つでも素材が足りなかったら強化不能
								if (MaterialEvolDic[key].useCount > itemCount)
								{
										return false;
								}
						}
				}

				return true;
		}
		/// <summary>
		/// Builds the list of part numbers 1–6 that can evolve now, inside the shared
		/// EvolAblePartList, which is cleared first and returned itself, so a reference held by a
		/// caller changes on the next call. Parts are accepted in ascending order and each accepted
		/// part reserves its materials, so when two parts compete for the same stock the
		/// lower-numbered part wins.
		/// </summary>
		public static List<int> GetEquipmentAllEvolutionPartsList(int charGrp)
		{
				EvolAblePartList.Clear();

				//チュートリアル中は常にfalse
				if (!Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.EQUIP_EVOLUTION_BUTTON))
				{
						return EvolAblePartList;
				}

				if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.VISIT_CHARACTER_DETAIL_PANEL) != null)
				{
						return EvolAblePartList;
				}

				//進化していないキャラは進化不可
				if(Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGrp) == null
				   || Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGrp).grade <= 0)
				{
						return EvolAblePartList;
				}

				// First pass keeps a part only if GetItemAdvanceCount for the character is at
				// least the part's current grade.
				for (int partsNum = 1; partsNum <= 6; partsNum++)
				{
						// 現在のパーツデータ
						LD.Character.Equip equipWork = Singleton<GameManager>.instance.NetdataManager.GetCharacterEquip(charGrp, partsNum);

						//進化グレードが現在のパーツグレードを超えているか調べる
						if (Singleton<GameManager>.instance.NetdataManager.GetItemAdvanceCount(charGrp) < equipWork.grade)
						{
								continue;
						}

						EvolAblePartList.Add(partsNum);
				}

				if (EvolAblePartList.Count == 0)
				{
						return EvolAblePartList;
				}

				// Running total of material units already claimed by accepted parts, keyed by item
				// ID.
				Dictionary<long, int> chekeItemCount = new Dictionary<long, int>();
				// Second pass filters the list in place; RemoveAt followed by i-- keeps the index
				// on the element that slid into the removed slot.
				for (int i = 0; i < EvolAblePartList.Count; i++)
				{
						// 現在のパーツデータ
						LD.Character.Equip equipWork = Singleton<GameManager>.instance.NetdataManager.GetCharacterEquip(charGrp, EvolAblePartList[i]);
						RowDataContainer.Equipment_Improvement.DataSegment equipmentImpData = TableManager.GetEquipmentImprovement(charGrp, EvolAblePartList[i], equipWork.grade);

						// レベルで分ける
						if (equipWork.level < equipmentImpData.NeedUpgradeValue)
						{
								EvolAblePartList.RemoveAt(i); i--;
								continue;
						}

						//ここから素材の調査
						Dictionary<long, MaterialItem> MaterialEvolDic = new Dictionary<long, MaterialItem>();
						foreach (long key in equipmentImpData.Material.Keys)
						{
								int needCount = equipmentImpData.Material[key];
								AddNeedMaterialEvolDic(MaterialEvolDic, key, needCount);
						}

						// Every material is checked without breaking early; any single shortage
						// clears result.
						bool result = true;
						foreach (long key in MaterialEvolDic.Keys)
						{
								// This part's plan was built against full stock, and the
								// reservation from earlier parts is subtracted only here. Example:
								// 10 owned, an earlier part claimed 6, this part plans to use 6,
								// so 4 < 6 and the part is removed.
								int itemCount = Singleton<GameManager>.instance.NetdataManager.GetAccItemCountByItemID(key);
								if (chekeItemCount.ContainsKey(key))
								{
										itemCount -= chekeItemCount[key];
								}

								//1つでも素材が足りなかったら強化不能
								if (MaterialEvolDic[key].useCount > itemCount)
								{
										result = false;
								}
						}

						// Only a part whose materials all suffice adds its useCount values to the
						// reservation; a rejected part reserves nothing.
						if (result == true)
						{
								//アイテムを使うことにして格納
								foreach (MaterialItem itemMaterial in MaterialEvolDic.Values)
								{
										if (chekeItemCount.ContainsKey(itemMaterial.materialItemID))
										{
												chekeItemCount[itemMaterial.materialItemID] += itemMaterial.useCount;
										}
										else
										{
												chekeItemCount.Add(itemMaterial.materialItemID, itemMaterial.useCount);
										}
								}
						}
						else
						{
								EvolAblePartList.RemoveAt(i); i--;
								continue;
						}

				}

				return EvolAblePartList;
		}

	/// <summary>
	/// Shortcut-area NEW check: needs both the equip-evolution and skill-upgrade tutorial buttons
	/// plus the common gates. True if the part can simply level up; otherwise true when some
	/// directly short material cannot be crafted from owned children, IsSearchAbleByChilds accepts
	/// it, and the part's level already meets NeedUpgradeValue.
	/// </summary>
	public static bool CheckSubNewLabel(int charGrp, int partsCategory, int grade, int level)
	{
		//ShoutCut周りのNewLabelを表示するかのチェック
		
		//シンボル強化可能テベル系などのチュートリアル制御を見る
		if(!Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.EQUIP_EVOLUTION_BUTTON))
		{
			return false;
		}
		
		//スキル強化可能かのチュートリアル制御を見る
		if(!Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.SKILL_UPGRADE_BUTTON))
		{
			return false;
		}
		
		if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.VISIT_CHARACTER_DETAIL_PANEL) != null)
		{
			return false;
		}

		//進化していないキャラは進化不可
		if(Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGrp) == null
		   || Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGrp).grade <= 0)
		{
			return false;
		}

		// Tested before the material scan, so a part that can level up returns at once without
		// reading the improvement table.
		if(EquipmentLevelUpAbleCheack(charGrp, partsCategory, grade, level))
		{
			return true;
		}

		//素材より強化（足りない素材に強化できる素材があったら）
		RowDataContainer.Equipment_Improvement.DataSegment equipmentImpData = TableManager.GetEquipmentImprovement(charGrp, partsCategory, grade);
		
		//ここに検出
		foreach (long key in equipmentImpData.Material.Keys)
		{
			//下位の素材アイテムをまず取得
			int needCount = equipmentImpData.Material[key];
			LD.Item item = Singleton<GameManager>.instance.NetdataManager.GetAccItemByItemID(key);
			int itemCount = (item == null ? 0 : item.count);
			//1つでも素材が足りなかったら強化不能
			if(itemCount < needCount)
			{
				// Only the uncovered amount is tested for crafting. Example: need 5 and own 2, so
				// the question is whether 3 can be crafted from children.
				if(!IsAbleMaterialEvolByChilds(key,needCount - itemCount))
				{
					if(IsSearchAbleByChilds(key))
					{
						//玉を強化して弾をどうにかするパターン　このパターンは遠征探索可能判定がいる
						if(CheckUpgradeNeedLevel(charGrp, partsCategory, grade, level))
						{
							return true;
						}
					}
				}
			}
		}
		//強化時素材チェックここまで
		
		return false;
	}

	/// <summary>
	/// 緊急補給で素材補充する用の対象matリスト
	/// </summary>
	public static List<MaterialNeedCount>GetEquipmentFastEvolMaterialList(int charGrp, int partsCategory, int grade)
	{
		// Lists what must be supplied for the part's direct material shortages, each entry holding
		// the amount not covered by stock. Entries are appended, not merged, so an item reached
		// through two recipes appears twice.
		List<MaterialNeedCount> FastEvolMaterialList = new List<MaterialNeedCount>();
		RowDataContainer.Equipment_Improvement.DataSegment equipmentImpData = TableManager.GetEquipmentImprovement(charGrp, partsCategory, grade);
		
		//ここに検出
		foreach (long key in equipmentImpData.Material.Keys)
		{
			//下位の素材アイテムをまず取得
			int needCount = equipmentImpData.Material[key];
			LD.Item item = Singleton<GameManager>.instance.NetdataManager.GetAccItemByItemID(key);
			int itemCount = (item == null ? 0 : item.count);
			//1つでも素材が足りなかったら強化不能
			if(itemCount < needCount)
			{
				// When owned children already cover the whole shortage, the parent is listed with no
				// child entries.
				if(IsAbleMaterialEvolByChilds(key,needCount - itemCount))
				{
					//必要数を登録 
					MaterialNeedCount mat = new MaterialNeedCount();
					mat.materialItemID = key;
					mat.needCount = needCount - itemCount;
					FastEvolMaterialList.Add(mat);
				}else{
					//親からMatリストに登録
					SetFastEvolMaterialList(FastEvolMaterialList,key,needCount - itemCount);
					//子を登録してから、自分の必要数を登録
					MaterialNeedCount mat = new MaterialNeedCount();
					mat.materialItemID = key;
					mat.needCount = needCount - itemCount;
					FastEvolMaterialList.Add(mat);
				}
			}
		}

		return FastEvolMaterialList;
	}

	/// <summary>
	/// Appends, recursively, the child shortages for crafting needCount units of itemListID. Each
	/// child's demand is recipe count times needCount, compared with direct stock that is not
	/// reduced by entries already in the list. Adds nothing when the item has no recipe.
	/// </summary>
	public static void SetFastEvolMaterialList(List<MaterialNeedCount> FastEvolMaterialList,long itemListID, int needCount)
	{
		//親１個から作れるか
		RowDataContainer.Materials_Improvement.DataSegment MaterialImprovement = TableManager.GetMaterialsImprovementByParts(itemListID);
	
		if(MaterialImprovement == null)
		{
			return;
		}
		
		foreach (long key in MaterialImprovement.Material.Keys)
		{
			int needChildCount = MaterialImprovement.Material[key];
			
			//1つでも素材が足りなかったら強化不能
			LD.Item item = Singleton<GameManager>.instance.NetdataManager.GetAccItemByItemID(key);
			int itemCount = (item == null ? 0 : item.count);
			
			// Example: needCount 3 with a recipe of 2 per unit gives demand 6; owning 4 leaves a
			// shortage of 2 to record.
			if(itemCount < needChildCount * needCount)
			{
				if(IsAbleMaterialEvolByChilds(key,(needChildCount * needCount) - itemCount))
				{
					//必要数を登録 
					MaterialNeedCount mat = new MaterialNeedCount();
					mat.materialItemID = key;
					mat.needCount = (needChildCount * needCount) - itemCount;
					FastEvolMaterialList.Add(mat);
					
				}else{
					//親からMatリストに登録
					SetFastEvolMaterialList(FastEvolMaterialList,key,(needChildCount * needCount) - itemCount);
					//子を登録してから、自分の必要数を登録
					MaterialNeedCount mat = new MaterialNeedCount();
					mat.materialItemID = key;
					mat.needCount = (needChildCount * needCount) - itemCount;
					FastEvolMaterialList.Add(mat);
				}
			}
		}
	}

	/// <summary>
	/// 装備素材を、下位素材を含めてゴールドで必要なコストを再帰的に判定して計算
	/// </summary>
	public static int GetGoldEquipmentEvolutionByChilds(int charGrp, int partsCategory, int grade, int level)
	{
		// Builds the crafting plan for the part's whole material list, then charges each crafted
		// entry its recipe Gold times the number of units to craft.
		RowDataContainer.Equipment_Improvement.DataSegment equipmentImpData = TableManager.GetEquipmentImprovement(charGrp, partsCategory, grade);
		
		Dictionary<long, MaterialItem> MaterialEvolDic = new Dictionary<long, MaterialItem>();

		foreach (long key in equipmentImpData.Material.Keys)
		{
			int needCount = equipmentImpData.Material[key];
			AddNeedMaterialEvolDic(MaterialEvolDic, key, needCount);
		}

		int GoldCost = 0;
		foreach (long key in MaterialEvolDic.Keys)
		{
			// needEvolCount grows only in the recipe branch of AddNeedMaterialEvolDic, so every
			// entry passing this test has a recipe row. Example: Gold 100 and needEvolCount 3 add
			// 300.
			if(MaterialEvolDic[key].needEvolCount > 0)
			{
				RowDataContainer.Materials_Improvement.DataSegment MaterialImprovement = TableManager.GetMaterialsImprovementByParts(key);
				GoldCost += MaterialImprovement.Gold * MaterialEvolDic[key].needEvolCount;
			}
		}
		
		return GoldCost;
	}
	/// <summary>
	/// 玉に詰まっている素材から、欲しい素材にどう変化させれば、欲しい素材が必要数手に入るかを返す
	/// </summary>
	public static void AddNeedMaterialEvolDic(Dictionary<long, MaterialItem> MaterialEvolDic, long itemListID, int needCount) {
		//完成品が要求された場合
		RowDataContainer.Materials_Improvement.DataSegment MaterialImprovement = TableManager.GetMaterialsImprovementByParts(itemListID);
		
		// Item with no recipe: the whole demand is added to useCount, even past owned stock;
		// callers compare it with stock afterwards.
		if (MaterialImprovement == null) 
		{
			if (MaterialEvolDic.ContainsKey(itemListID)) 
			{
				MaterialEvolDic[itemListID].useCount  += needCount;

			} else 
			{
				MaterialItem itemMaterial=new MaterialItem();
				itemMaterial.materialItemID = itemListID;
				itemMaterial.useCount = needCount;
				MaterialEvolDic.Add(itemListID, itemMaterial);
			}
			
			return;
		}
		
		//素材を保存していく場所の中身生成
		MaterialItem itemMaterialFor = null;
		// A craftable item already in the plan reuses its entry, so earlier uses count against the
		// same stock.
		if (MaterialEvolDic.ContainsKey(itemListID)) 
		{
			itemMaterialFor = MaterialEvolDic[itemListID];
		} else 
		{
			itemMaterialFor=new MaterialItem();
			itemMaterialFor.materialItemID = itemListID;
			MaterialEvolDic.Add(itemListID, itemMaterialFor);
		}
		
		int itemCount = Singleton<GameManager>.instance.NetdataManager.GetAccItemCountByItemID(itemListID);
		// lessCount is the shortfall after earlier uses plus this request. Example: own 3, earlier
		// use 2, need 5, so lessCount is 4; useCount rises by 1 to 3, needEvolCount rises by 4,
		// and each child is asked for its recipe count times 4.
		int lessCount = needCount + itemMaterialFor.useCount - itemCount;
		
		//素材が足りなかったとき
		if (lessCount > 0) 
		{
			//足りない素材は親個数に応じて変換してもらう
			itemMaterialFor.useCount   += needCount - lessCount;
			// After this branch useCount equals owned stock exactly, which is what keeps craftable
			// entries from ever exceeding stock.
			itemMaterialFor.needEvolCount += lessCount;

			//逆再生するかたちで参照していく
			foreach (long key in MaterialImprovement.Material.Keys) 
			{
				int childNeedCount = MaterialImprovement.Material[key];
				// Recursion stops at items for which the recipe lookup returns null.
				AddNeedMaterialEvolDic(MaterialEvolDic, key, childNeedCount * lessCount );
			}
		}
		else{
			// Enough stock remains, so the whole request is taken from stock and nothing is
			// crafted.
			itemMaterialFor.useCount += needCount;
		}
	}
	
	/// <summary>
	/// Tests whether needCount units of the item could be crafted from its recipe children with
	/// owned stock, ignoring any stock of the item itself. Children may in turn be crafted from
	/// deeper stock through the plan. An item with no recipe gives false.
	/// </summary>
	public static bool IsAbleMaterialEvolByChilds(long itemListID, int needCount)
	{
		RowDataContainer.Materials_Improvement.DataSegment MaterialImprovement = TableManager.GetMaterialsImprovementByParts(itemListID);
		
		if(MaterialImprovement == null)
		{
			return false;
		}
		
		Dictionary<long, MaterialItem> MaterialEvolDic = new Dictionary<long, MaterialItem>();
		
		foreach(long key in MaterialImprovement.Material.Keys)
		{
			int childNeedCount = MaterialImprovement.Material[key];
			AddNeedMaterialEvolDic(MaterialEvolDic, key, childNeedCount * needCount );
		}

		foreach (long key in MaterialEvolDic.Keys)
		{
			int itemCount = Singleton<GameManager>.instance.NetdataManager.GetAccItemCountByItemID(key);
			
			//1つでも素材が足りなかったら強化不能
			if (MaterialEvolDic[key].useCount > itemCount)
			{
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Checks only that owned stock covers one craft's recipe; the needCount argument does not
	/// change the result. An item with no recipe gives false.
	/// </summary>
	public static bool IsAbleMaterialEvolByOnce(long itemListID, int needCount)
	{
		
		RowDataContainer.Materials_Improvement.DataSegment MaterialImprovement = TableManager.GetMaterialsImprovementByParts(itemListID);

		if(MaterialImprovement == null)
		{
			return false;
		}

		foreach(long key in MaterialImprovement.Material.Keys)
		{
			int needChildCount = MaterialImprovement.Material[key];
				int itemCount = Singleton<GameManager>.instance.NetdataManager.GetAccItemCountByItemID(key);
				
				//1つでも素材が足りなかったら強化不能
				if (needChildCount > itemCount)
				{
					return false;
				}
		}
		return true;
	}
	
	/// <summary>
	/// Collects every item ID reachable through recipes below itemListID, intermediate and leaf
	/// alike, with no duplicates; the starting item is added only when it has no recipe. Each
	/// Contains check is linear in the list size.
	/// </summary>
	public static void GetMaterialList(List<long> MaterialItemList, long itemListID)
	{
		RowDataContainer.Materials_Improvement.DataSegment MaterialImprovement = TableManager.GetMaterialsImprovementByParts(itemListID);
		if(MaterialImprovement == null)
		{
			if(!MaterialItemList.Contains(itemListID)){MaterialItemList.Add(itemListID);}
		}else{
			foreach(long key in MaterialImprovement.Material.Keys)
			{
				if(!MaterialItemList.Contains(key)){MaterialItemList.Add(key);}

				// Recursion continues even when key was already listed, so a shared subtree is
				// walked again but adds nothing new.
				GetMaterialList(MaterialItemList,key);
			}
		}
	}
	
	/// <summary>
	/// True when the part can be levelled: its level is below both the character's level and
	/// NeedUpgradeValue. Uses the equip-upgrade tutorial button, not the evolution one. Example:
	/// character level 30 and NeedUpgradeValue 40; part level 25 gives true, part level 30 gives
	/// false.
	/// </summary>
	public static bool EquipmentLevelUpAbleCheack(int charGrp, int partsCategory, int grade, int level)
	{
		//装備強化可能ならPanel上にLabelかbuttonを表示する

		//チュートリアル周りの制御
		if (!Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.EQUIP_UPGRADE_BUTTON))
		{
				return false;
		}

		if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.VISIT_CHARACTER_DETAIL_PANEL) != null)
		{
			return false;
		}
		
		//進化していないキャラは進化不可
		if(Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGrp) == null
		   || Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGrp).grade <= 0)
		{
			return false;
		}
		
		//強化が可能か
		RowDataContainer.Equipment_Improvement.DataSegment equipmentImpData = TableManager.GetEquipmentImprovement(charGrp, partsCategory, grade);

		//装備レベルがプレイヤーレベルを越えないかがわかる		
		if (level < Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGrp).level
			&& level < equipmentImpData.NeedUpgradeValue)
		{
				return true;
		}

		
		return false;
	}

	/// <summary>
	/// Same gates as EquipmentLevelUpAbleCheack, but true once the part's level is at least
	/// NeedUpgradeValue, the other side of the threshold that method tests.
	/// </summary>
	public static bool CheckUpgradeNeedLevel(int charGrp, int partsCategory, int grade, int level)
	{
		//チュートリアル周りの制御
		if (!Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.EQUIP_UPGRADE_BUTTON))
		{
			return false;
		}
		
		if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.VISIT_CHARACTER_DETAIL_PANEL) != null)
		{
			return false;
		}
		
		//進化していないキャラは進化不可
		if(Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGrp) == null
		   || Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGrp).grade <= 0)
		{
			return false;
		}
		
		//強化が可能か
		RowDataContainer.Equipment_Improvement.DataSegment equipmentImpData = TableManager.GetEquipmentImprovement(charGrp, partsCategory, grade);
		
		//必要装備レベルに達しているか
		if(level >= equipmentImpData.NeedUpgradeValue)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Walks the skills the table returns for the character's group and grade. Skills at max level
	/// are skipped, and the first remaining skill whose level is below the character's level makes
	/// the result true. Only the skill tutorial gate applies here.
	/// </summary>
	public static bool SkillLevelUpAbleCheack(LD.Character charInfo)
	{
		//チュートリアル周りの制御
		if (!Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.SKILL_UPGRADE_BUTTON))
		{
			return false;
		}
		
		
		RowDataContainer.Char_Skill.DataSegment[] charSkillList = TableManager.GetCharSkillsByBelowGrade(charInfo.charGrp, charInfo.grade);
		
		foreach (RowDataContainer.Char_Skill.DataSegment skilldata in charSkillList)
		{
			int LevelByAcc_Skill = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(charInfo.charGrp, skilldata.skill_index);
			int maxSkillLevel = TableManager.GetSkillMaxLevel(skilldata.skill_index);
			
			if (LevelByAcc_Skill == maxSkillLevel)
			{
				continue;
			}
			
			if(charInfo.level > LevelByAcc_Skill)
			{
				//スキルを上げれるリスト入る
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Character-screen NEW: false at grade 0; otherwise true at the first of skill level-up,
	/// character evolution, or any of parts 1–6 being evolvable or levelable.
	/// </summary>
	public static bool CheckCharacterNewLabel(LD.Character charData)
	{
		if (charData.grade == 0)
		{
			//進化が終わっていないキャラにNEWは出さない
			return false;
		}
		
		if(HasLevelUpSkill(charData))
		{
			return true;
		}
		
		if(CharavcterEvolutionAbleAbleCheack(charData))
		{
			return true;
		}
		
		//保持しているシンボルを調査
		for(int partsNum = 1; partsNum < 7; partsNum++)
		{
			// items is keyed by the part number as a string; a missing part is checked as grade 1,
			// level 1.
			if (charData.items.ContainsKey(partsNum.ToString()))
			{
				// The evolution check runs only when IsAbleAdvanceEquipmentOne is false; the
				// level-up check below runs either way.
				if(!Singleton<GameManager>.instance.NetdataManager.IsAbleAdvanceEquipmentOne(charData.charGrp, partsNum))
				{
					//他のパーツを強化するしか選択肢ないので新着に追加
					if(EquipmentEvolutionAbleCheack(charData.charGrp, partsNum, charData.items[partsNum.ToString()].grade, charData.items[partsNum.ToString()].level ))
					{
						return true;
					}
				}
				
				if (EquipmentLevelUpAbleCheack(charData.charGrp, partsNum, charData.items[partsNum.ToString()].grade, charData.items[partsNum.ToString()].level))
				{
					return true;
				}
			}
			else
			{
				if(!Singleton<GameManager>.instance.NetdataManager.IsAbleAdvanceEquipmentOne(charData.charGrp, partsNum))
				{
					//他のパーツを強化するしか選択肢ないので新着に追加
					//キャラ情報がない場合でも最低情報を入れる
					if(EquipmentEvolutionAbleCheack(charData.charGrp, partsNum, 1, 1))
					{
						return true;
					}
				}
				
				if(EquipmentLevelUpAbleCheack(charData.charGrp, partsNum,1,1))
				{
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Same per-part walk as CheckCharacterNewLabel, but each part goes through CheckSubNewLabel,
	/// which adds the skill tutorial gate and the crafting and search path.
	/// </summary>
	public static bool CheckCharacterSubNewLabel(LD.Character charData)
	{
		if (charData.grade == 0)
		{
			//進化が終わっていないキャラにNEWは出さない
			return false;
		}

		//同調強化周りの表記は、character screen上のNEWは出さないように制御
		//シンボル強化可能	例外なし
		//スキル強化可能	例外なし
		//探索可能　		例外
		
		//保持しているシンボルを調査
		for(int partsNum = 1; partsNum < 7; partsNum++)
		{
			if (charData.items.ContainsKey(partsNum.ToString()))
			{
				//ShoutCut周りのNewLabelを表示するかのチェック
				if(CheckSubNewLabel(charData.charGrp, partsNum, charData.items[partsNum.ToString()].grade, charData.items[partsNum.ToString()].level))
				{
					return true;
				}
			}
			else
			{
				//ShoutCut周りのNewLabelを表示するかのチェック
				if(CheckSubNewLabel(charData.charGrp, partsNum, 1, 1))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// True if any character in the position's sorted list qualifies; the sort order changes only
	/// which character is checked first, not the result.
	/// </summary>
	public static bool CheckNewLabel(CHARACTER_POSITION postion)
	{
		//ソート順の変更
		List<LD.Character> charList = SortCharacterInfo(postion, SortOptionType1.AscendingOrder, SortOptionType2.DARK, false);
		foreach (LD.Character charData in charList)
		{
			if(CheckCharacterNewLabel(charData))
			{
				return true;
			}
		}

		return false;
	}

	public static bool CheckJewelNewLabel()
	{
		//空玉が存在している場合は、埋め込み空玉存在していますを表示

		if(Singleton<GameManager>.instance.NetdataManager.IsNewJewel())
		{
			//空玉存在する
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Checks each attribute from GetDailyStageAttributeList, cast to ATTRIBUTE, and returns true
	/// at the first one whose tower dungeon qualifies.
	/// </summary>
	public static bool CheckTowerNewLabel()
	{
		//未着手なHardダンジョンがまだ残されているか
		
		//今日の同調ダンジョンのタイプリストを取得
		List<int> attributeList = GetDailyStageAttributeList();
		//attributeによって調べる
		foreach(int attributeInt in attributeList)
		{
			if(CheckTowerNewLabel((ATTRIBUTE)attributeInt))
			{
				return true;
			}
		}
		return false;
	}

	public static bool CheckForestNewLabel()
	{

		if(!Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.JEWEL_TREE_BUTTON))
		{
			return false;
		}
		
		//世界の樹の樹が生成させることができるので、NEWを表記してくださいという仕様
		//ボタンに表記がつく
		Dictionary<int, LD.JewelTree> JewelTrees = Singleton<GameManager>.instance.NetdataManager.GetAccount().jewelTrees;
		// An empty jewelTrees dictionary leaves the loop unentered and the result false.
		foreach(LD.JewelTree JewelTree in JewelTrees.Values)
		{
			//世界の樹の樹が生成
			if(Singleton<GameManager>.instance.NetdataManager.IsObtainAbleJewelTree(JewelTree.idx))
			{
				//育成できる、樹が存在する
				return true;
			}
		}
		
	
		return false;
	}
	
	public static bool CheckSpiritSanctumNewLabel()
	{
		//妖精券が上限までたまった時にNEWを表示を出してくださいという仕様
		//ボタンに表記がつく

		if(!Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.SPIRIT_SANCTUM_BUTTON))
		{
			return false;
		}
			
		// The fixed parameter is cast to int, so any fractional part is dropped before the
		// comparison.
		if(Singleton<GameManager>.instance.NetdataManager.GetSanctumTicketCount() >= (int)TableManager.GetFixCByParameter("SPIRIT_SANCTUM_MAX_COUNT").Value)
		{
			return true;
		}
		return false;
	}


	/// <summary>
	/// Each handled attribute maps to a fixed dungeon ID, that dungeon's stage list, and the stage
	/// named by its Need_Stage. True when EnterAbleNormalStageCheck accepts that stage, the dungeon
	/// has stages, and its first stage has not been first-cleared.
	/// </summary>
	public static bool CheckTowerNewLabel(ATTRIBUTE attribute)
	{
		RowDataContainer.DungeonInfo.DataSegment dungeonInfo = null;
		List<RowDataContainer.StageInfo.DataSegment> stageInfoList = new List<RowDataContainer.StageInfo.DataSegment>();
		RowDataContainer.StageInfo.DataSegment prevStageInfo = null;//解放条件
	
		// LIGHT and any other unmatched value have no case, so stageInfoList stays empty and the
		// result is false.
		switch(attribute)
		{
		case ATTRIBUTE.EARTH:
			dungeonInfo = TableManager.GetDungeonInfoByDungeonID(1031L);
			stageInfoList.AddRange(TableManager.GetStageInfoByDungeonID(1031L));
			prevStageInfo = TableManager.GetStageInfoByStageID(dungeonInfo.Need_Stage);
			break;
		case ATTRIBUTE.AQUA:
			dungeonInfo = TableManager.GetDungeonInfoByDungeonID(1021L);
			stageInfoList.AddRange(TableManager.GetStageInfoByDungeonID(1021L));
			prevStageInfo = TableManager.GetStageInfoByStageID(dungeonInfo.Need_Stage);
			break;
		case ATTRIBUTE.FIRE:
			dungeonInfo = TableManager.GetDungeonInfoByDungeonID(1011L);
			stageInfoList.AddRange(TableManager.GetStageInfoByDungeonID(1011L));
			prevStageInfo = TableManager.GetStageInfoByStageID(dungeonInfo.Need_Stage);
			break;
		case ATTRIBUTE.WIND:
			dungeonInfo = TableManager.GetDungeonInfoByDungeonID(1041L);
			stageInfoList.AddRange(TableManager.GetStageInfoByDungeonID(1041L));
			prevStageInfo = TableManager.GetStageInfoByStageID(dungeonInfo.Need_Stage);
			break;
		case ATTRIBUTE.DARK:
			dungeonInfo = TableManager.GetDungeonInfoByDungeonID(1061L);
			stageInfoList.AddRange(TableManager.GetStageInfoByDungeonID(1061L));
			prevStageInfo = TableManager.GetStageInfoByStageID(dungeonInfo.Need_Stage);
			break;
		}
		
		//次のステージクリア後の挑戦フラグが立っていない場合
		if(EnterAbleNormalStageCheck(prevStageInfo) && stageInfoList.Count > 0 && !Singleton<GameManager>.instance.NetdataManager.IsFirstClearStage(stageInfoList[0].StageID))
		{
			return true;
		}
		
		return false;
	}
	
	public static bool CheckSubNewLabel(CHARACTER_POSITION postion)
	{
		//ソート順の変更
		List<LD.Character> charList = SortCharacterInfo(postion, SortOptionType1.AscendingOrder, SortOptionType2.DARK, false);
		foreach (LD.Character charData in charList)
		{
			if(CheckCharacterSubNewLabel(charData))
			{
				return true;
			}
		}
		
		return false;
	}

	public static bool CheckCharacterChangeNewLabel(int charGrp)
	{
		// 期間中、一度でもキャラチェンジ画面に遷移したら、NEW Iconを外す
		
		RowDataContainer.Char_Change.DataSegment charChangeDataSegment = TableManager.GetChar_ChangeByEvolution_Group_Index(charGrp);
		
		if(charChangeDataSegment != null)
		{
			// DateTime.Parse throws FormatException on text it cannot read. Both bounds are
			// exclusive, and the result is true only inside the window while charGrp is absent
			// from CharacterChangePanel.GetCharChangeList().
			DateTime BeginDate = DateTime.Parse(charChangeDataSegment.BeginDate);
			DateTime EndDate = DateTime.Parse(charChangeDataSegment.EndDate);
			if(BeginDate < Singleton<GameManager>.instance.NetdataManager.GetLocalTime()
			   && EndDate > Singleton<GameManager>.instance.NetdataManager.GetLocalTime())
			{
				if(!CharacterChangePanel.GetCharChangeList().Contains(charGrp))
				{
					//期限内で
					//かつ、CharacterChangePanelに遷移していない場合。表示
					return true;
				}
			}
		}
		return false;
	}

	public static bool IsMakeAbleItem(long itemListID)
	{
		//素材アイテム生成可能か
		return TableManager.GetMaterialsImprovementByParts(itemListID) != null ? true : false;
	}

	public static bool IsSearchAble(long itemListID)
	{
		//居場所が探索だった場合の分
		List<RowDataContainer.StageInfo.DataSegment> stageInfoList = GetNonOverlapDungeonIDStageInfos(itemListID);
		if(stageInfoList.Count == 0)
		{
			return false;
		}

		return true;
	}

	public static string GetJewelName(RowDataContainer.ItemList.DataSegment JewelItemData, int SuperGrade)
	{
		if(SuperGrade > 0)
		{
			// Example: SuperGrade 2 returns Name followed by "[FEBF00] +2[-]", a bracketed color
			// tag around " +2"; 0 or below returns the name alone.
			return JewelItemData.Name + "[FEBF00] +" + SuperGrade.ToString() + "[-]";
		}
		else
		{
			return JewelItemData.Name;
		}
	}
	
	/// <summary>
	/// Types 1, 2 and 3 map to red, blue and green; shine 1 with superGrade above 0 picks the "_s"
	/// variant, shine 1 alone the "_fx" variant, any other shine the plain icon. -1 in either
	/// argument, or an unknown type, yields the empty icon.
	/// </summary>
	public static string GetJewelIconName(int jewelType, int shine, int superGrade)
	{
		if(jewelType == -1 || shine == -1)
		{
			return "icon_big_jewel_empty";
		}
		
		//属性
		if(jewelType == 1)
		{
			if(shine == 1)
			{
				if(superGrade > 0)
				{
					return "icon_big_jewel_red_s";
				}
				return "icon_big_jewel_red_fx";
			}
			return "icon_big_jewel_red";
		}
		else if(jewelType == 2)
		{
			if(shine == 1)
			{
				if(superGrade > 0)
				{
					return "icon_big_jewel_blue_s";
				}
				return "icon_big_jewel_blue_fx";
			}
			return "icon_big_jewel_blue";
		}
		else if(jewelType == 3)
		{
			if(shine == 1)
			{
				if(superGrade > 0)
				{
					return "icon_big_jewel_green_s";
				}
				return "icon_big_jewel_green_fx";
			}
			return "icon_big_jewel_green";
		}
		
		return "icon_big_jewel_empty";
	}
	
	/// <summary>
	/// Same mapping with the small icon names; the empty cases still return the big empty icon
	/// name.
	/// </summary>
	public static string GetJewelSmallIconName(int jewelType, int shine, int superGrade)
	{
		if(jewelType == -1 || shine == -1)
		{
			return "icon_big_jewel_empty";
		}

		//属性
		if(jewelType == 1)
		{
			if(shine == 1)
			{
				if(superGrade > 0)
				{
					return "icon_jewel_red_s";
				}
				return "icon_jewel_red_fx";
			}
			return "icon_jewel_red";
		}
		else if(jewelType == 2)
		{
			if(shine == 1)
			{
				if(superGrade > 0)
				{
					return "icon_jewel_blue_s";
				}
				return "icon_jewel_blue_fx";
			}
			return "icon_jewel_blue";
		}
		else if(jewelType == 3)
		{
			if(shine == 1)
			{
				if(superGrade > 0)
				{
					return "icon_jewel_green_s";
				}
				return "icon_jewel_green_fx";
			}
			return "icon_jewel_green";
		}
		
		return "icon_big_jewel_empty";
	}
	
	
	/// <summary>
	/// Channels are passed as fractions (value / 255f), while the other color helpers here pass
	/// integer channel values. Unmatched attributes give white.
	/// </summary>
	public static Color GetAttributeColor(ATTRIBUTE type)
	{
		switch (type)
		{
			case ATTRIBUTE.FIRE:
			return Variable.GetColor(176 / 255f, 4 / 255f, 11 / 255f);
			case ATTRIBUTE.AQUA:
			return Variable.GetColor(0 / 255f, 204 / 255f, 255 / 255f);
			case ATTRIBUTE.EARTH:
			return Variable.GetColor(179 / 255f, 124 / 255f, 83 / 255f);
			case ATTRIBUTE.WIND:
			return Variable.GetColor(0 / 255f, 255 / 255f, 204 / 255f);
			case ATTRIBUTE.LIGHT:
			return Variable.GetColor(214 / 255f, 255 / 255f, 0 / 255f);
			case ATTRIBUTE.DARK:
			return Variable.GetColor(203 / 255f, 202 / 255f, 207 / 255f);
			default:
			return Color.white;
		}
	}
	
	public static Color GetSoulStoneBGColor(ATTRIBUTE type)
	{
		switch (type)
		{
			case ATTRIBUTE.FIRE:
			return Variable.GetColor(57, 38, 35);
			case ATTRIBUTE.AQUA:
			return Variable.GetColor(35, 38, 57);
			case ATTRIBUTE.EARTH:
			return Variable.GetColor(57, 44, 35);
			case ATTRIBUTE.WIND:
			return Variable.GetColor(35, 50, 57);
			case ATTRIBUTE.LIGHT:
			return Variable.GetColor(57, 55, 35);
			case ATTRIBUTE.DARK:
			return Variable.GetColor(45,35,57);
			default:
			return Color.white;
		}
	}

	public static Color GetSoulStoneEffectColor(ATTRIBUTE type)
	{
		switch (type)
		{
			case ATTRIBUTE.FIRE:
			return Variable.GetColor(255, 0, 0);
			case ATTRIBUTE.AQUA:
			return Variable.GetColor(71, 141, 255);
			case ATTRIBUTE.EARTH:
			return Variable.GetColor(255, 164, 0);
			case ATTRIBUTE.WIND:
			return Variable.GetColor(0, 255, 202);
			case ATTRIBUTE.LIGHT:
			return Variable.GetColor(228, 251, 83);
			case ATTRIBUTE.DARK:
			return Variable.GetColor(165, 83, 251);
			default:
			return Color.white;
		}
	}
	
	
	
	
	/// <summary>
	/// Unlike the other attribute helpers, an unmatched attribute here gets a fixed color rather
	/// than white.
	/// </summary>
	public static Color GetMapSimpleNameBGColor(ATTRIBUTE type)
	{
		switch (type)
		{
			case ATTRIBUTE.FIRE:
			return Variable.GetColor(109, 37, 26);
			case ATTRIBUTE.AQUA:
			return Variable.GetColor(32, 67, 110);
			case ATTRIBUTE.EARTH:
			return Variable.GetColor(109, 67, 26);
			case ATTRIBUTE.WIND:
			return Variable.GetColor(23, 96, 95);
			case ATTRIBUTE.LIGHT:
			return Variable.GetColor(96, 89, 23);
			case ATTRIBUTE.DARK:
			return Variable.GetColor(74, 64, 103);
			default:
			return Variable.GetColor(97, 78, 19);
		}
	}
	
	/// <summary>
	/// Difficulties 1–4 each have a color, 11 through 14 share one, and anything else is white.
	/// </summary>
	public static Color GetMapSimpleDifficultyLabelColor(int difficulty)
	{
		if(difficulty == 1)
		{
			return Variable.GetColor(140, 255, 103);
		}
		else if(difficulty == 2)
		{
			return Variable.GetColor(103, 255, 255);
		}
		else if(difficulty == 3)
		{
			return Variable.GetColor(255, 66, 56);
		}
		else if(difficulty == 4)
		{
			return Variable.GetColor(253, 96, 255);
		}
		else if(difficulty == 11 || difficulty == 12 || difficulty == 13 || difficulty == 14)
		{
			return Variable.GetColor(104, 62, 25);
		}
		else
		{
			return Color.white;
		}
	}
	
	/// <summary>
	/// Only difficulties 1–4 have background colors; 11–14 and others fall through to white.
	/// </summary>
	public static Color GetMapSimpleDifficultyBGColor(int difficulty)
	{
		if(difficulty == 1)
		{
			return Variable.GetColor(0, 126, 0);
		}
		else if(difficulty == 2)
		{
			return Variable.GetColor(0, 110, 126);
		}
		else if(difficulty == 3)
		{
			return Variable.GetColor(104, 14, 14);
		}
		else if(difficulty == 4)
		{
			return Variable.GetColor(85, 3, 10);
		}
		
		return Color.white;
	}
	
	/// <summary>
	/// Looks up UI text keys "Difficulty_N" for 1–4 and 11–14; any other value returns an empty
	/// string.
	/// </summary>
	public static string GetMapSimpleDifficultyBGstring(int difficulty)
	{
		if(difficulty == 1)
		{
			return TableManager.ParseUICode("Difficulty_1");
		}
		else if(difficulty == 2)
		{
			return TableManager.ParseUICode("Difficulty_2");
		}
		else if(difficulty == 3)
		{
			return TableManager.ParseUICode("Difficulty_3");
		}
		else if(difficulty == 4)
		{
			return TableManager.ParseUICode("Difficulty_4");
		}
		else if(difficulty == 11)
		{
			return TableManager.ParseUICode("Difficulty_11");
		}
		else if(difficulty == 12)
		{
			return TableManager.ParseUICode("Difficulty_12");
		}
		else if(difficulty == 13)
		{
			return TableManager.ParseUICode("Difficulty_13");
		}
		else if(difficulty == 14)
		{
			return TableManager.ParseUICode("Difficulty_14");
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Only difficulties 1–4 have names; others return an empty string.
	/// </summary>
	public static string GetDifficultyEngString(int difficulty)
	{
		if(difficulty == 1)
		{
			return "easy";
		}
		else if(difficulty == 2)
		{
			return "normal";
		}
		else if(difficulty == 3)
		{
			return "hard";
		}
		else if(difficulty == 4)
		{
			return "hell";
		}
		
		return string.Empty;
	}
	
	public static Color GetDifficultyStageButtonIconColor(int difficulty)
	{
		if(difficulty == 1)
		{
			//light yellow green
			return Variable.GetColor(153, 255, 52);
		}
		else if(difficulty == 2)
		{
			//green cyan
			return Variable.GetColor(0, 217, 186);
		}
		else if(difficulty == 3)
		{
			//orange
			return Variable.GetColor(255, 109, 52);
		}
		else if(difficulty == 4)
		{
			//violet
			return Variable.GetColor(224, 0, 226);
		}
		
		return Color.white;
	}
	
	public static string GetStatValueString(string statC)
	{
		// statC is passed unchanged to ParseUICode as the UI code key.
		return TableManager.ParseUICode(statC);
	}
}
