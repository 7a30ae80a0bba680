/*
 * Sorts and filters game lists for display, and works out which stages can yield a given item or
 * soul stone. Character property lists are split into buckets by owned grade, by owned soul stones
 * against the table requirement, and by the Hero flag. The buckets are then joined in a fixed
 * order with null padding. Owned character lists are split by a chosen attribute, and jewel and
 * spirit lists are turned into ordered gid lists. The search helpers scan the StageItem table for
 * stages that list an item or soul stone, and IsSearchAndEnterStage chains IsSearchAble, that
 * scan, SortStageInfo and EnterAbleStageCheck to answer whether any such stage can be entered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Util
{
	/// <summary>
	/// Returns a new list built from baseList in this bucket order: ungraded Hero == 1 entries that
	/// have at least the soul stones for their start grade, then ungraded non-hero entries that
	/// have enough, then entries with a nonzero owned grade, then null padding, then ungraded
	/// entries short of soul stones (Hero == 1 first). Ownership comes from NetdataManager, and an
	/// entry with no owned character counts as grade 0 with 0 soul stones. Callers must tolerate
	/// the null padding entries.
	/// </summary>
	public static List<LDCharacterProperty> SortCharacterInfo(
		List<LDCharacterProperty> baseList, 
		UIToggle[] attributeSortList,
		SortOptionType1 option1, 
		SortOptionType3 option2, bool IsClearBase, string type = "")
	{
		List<LDCharacterProperty> tmpList = new List<LDCharacterProperty>();
		List<LDCharacterProperty> limitLevelCharacterList = new List<LDCharacterProperty>();
		List<LDCharacterProperty> limitLevelAllSoulStoneCharacterList = new List<LDCharacterProperty>();
		List<LDCharacterProperty> limitLevelNoSoulStoneCharacterList = new List<LDCharacterProperty>();
		List<LDCharacterProperty> limitGradeAllSoulStoneCharacterList = new List<LDCharacterProperty>();
		List<LDCharacterProperty> limitGradeNoSoulStoneCharacterList = new List<LDCharacterProperty>();
		// The attribute filter is active only when at least one toggle is on; with every toggle
		// off, all attributes pass.
		bool IsNotUsingAttribute = true;
		for (int i = 0; i < attributeSortList.Length; i++)
		{
			if(attributeSortList[i].value)
			{
				IsNotUsingAttribute = false;
				break;
			}
		}
		// Null entries in baseList are skipped, so the only nulls in the result are the padding
		// added below.
		foreach (LDCharacterProperty cProp in baseList)
		{
			if (cProp == null)
				continue;
			// A missing character yields grade and soulStone of 0, which sends the entry into one
			// of the ungraded buckets.
			LD.Character _char = Singleton<GameManager>.instance.NetdataManager.GetCharacter(cProp.Evolution_Group_Index);
			int gradeValue = _char == null ? 0 : _char.grade;
			int soulStoneValue = _char == null ? 0 : _char.soulStone;
			
			// Attribute is used as a 1-based index into the toggle array, so attribute 1 reads
			// toggle 0.
			if(IsNotUsingAttribute == false && attributeSortList[cProp.Attribute -1] .value == false)
				continue;
			// The table row is used only for ungraded entries, where its Start_Grade selects the
			// soul stone requirement.
			RowDataContainer.Char_List.DataSegment info = TableManager.GetChar_ListByCharGroupIndex(cProp.Evolution_Group_Index);
			if(gradeValue == 0)
			{
				// A requirement above the owned count means the entry is still short of stones.
				// For example, a requirement of 30 with 12 owned goes to an AllSoulStone list,
				// while 30 owned goes to a NoSoulStone list. Hero == 1 selects the Grade-named
				// list and any other value selects the Level-named one.
				if(TableManager.GetSoulStoneCount(cProp.Evolution_Group_Index, info.Start_Grade) > soulStoneValue)
				{
					if(cProp.Hero == 1)
						limitGradeAllSoulStoneCharacterList.Add(cProp);
					else
						limitLevelAllSoulStoneCharacterList.Add(cProp);
				}
				else
				{
					if(cProp.Hero == 1)
						limitGradeNoSoulStoneCharacterList.Add(cProp);
					else
						limitLevelNoSoulStoneCharacterList.Add(cProp);
				}
			}
			else
			{
				limitLevelCharacterList.Add(cProp);
			}
		}
		
		// LEVEL, GRADE and BATTLE_POINT reorder only the graded bucket; the ungraded buckets keep
		// baseList order. An option2 outside these cases sorts nothing.
		switch (option2)
		{
		case SortOptionType3.LEVEL:
		{
			if (option1 == SortOptionType1.DescendingOrder)
			{
				limitLevelCharacterList.Sort(SortCharacterInfoHighLevel);
			}
			else
			{
				limitLevelCharacterList.Sort(SortCharacterInfoLowLevel);
			}
		}
		break;
		case SortOptionType3.GRADE:
		{
			if (option1 == SortOptionType1.DescendingOrder)
			{
				limitLevelCharacterList.Sort(SortCharacterInfoHighGrade);
			}
			else
			{
				limitLevelCharacterList.Sort(SortCharacterInfoLowGrade);
			}
		}
		break;
		case SortOptionType3.BATTLE_POINT:
		{
			if( option1 == SortOptionType1.DescendingOrder )
				SortCharBattlePoints(limitLevelCharacterList, true);
			else
				SortCharBattlePoints(limitLevelCharacterList, false);
		}
		break;
		case SortOptionType3.SOULSTONE:
		{
			if (option1 == SortOptionType1.DescendingOrder)
			{
				// For SOULSTONE, the non-hero short-of-stones entries are moved into the hero list
				// and sorted together, so in this mode both kinds are mixed by soul stone count.
				// The emptied list contributes nothing later.
				limitGradeAllSoulStoneCharacterList.AddRange(limitLevelAllSoulStoneCharacterList.ToArray());
				limitLevelAllSoulStoneCharacterList.Clear();

				limitLevelCharacterList.Sort(SortCharacterInfoHighSoulStone);
				limitGradeAllSoulStoneCharacterList.Sort(SortCharacterInfoHighSoulStone);
				limitGradeNoSoulStoneCharacterList.Sort(SortCharacterInfoHighSoulStone);
				limitLevelNoSoulStoneCharacterList.Sort(SortCharacterInfoHighSoulStone);
			}
			else
			{
				limitGradeAllSoulStoneCharacterList.AddRange(limitLevelAllSoulStoneCharacterList.ToArray());
				limitLevelAllSoulStoneCharacterList.Clear();

				limitLevelCharacterList.Sort(SortCharacterInfoLowSoulStone);
				limitGradeAllSoulStoneCharacterList.Sort(SortCharacterInfoLowSoulStone);
				limitGradeNoSoulStoneCharacterList.Sort(SortCharacterInfoLowSoulStone);
				limitLevelNoSoulStoneCharacterList.Sort(SortCharacterInfoLowSoulStone);
			}
		}
		break;
		}

		// The join order is fixed here: the three groups placed before the padding are the
		// ungraded entries with enough stones and the graded entries.
		foreach(LDCharacterProperty cProp in limitGradeNoSoulStoneCharacterList)
		{
			tmpList.Add(cProp);
		}
		foreach(LDCharacterProperty cProp in limitLevelNoSoulStoneCharacterList)
		{
			tmpList.Add(cProp);
		}

		foreach (LDCharacterProperty cProp in limitLevelCharacterList)
		{
			tmpList.Add(cProp);
		}
		
		// The loop bound rereads Count as nulls are added, so the list always ends on a multiple
		// of three. With 4 entries, two nulls are added (4%3=1, then 5%3=2, then 6%3=0); with 5
		// entries, one null is added. The short-of-stones groups therefore start at an index
		// divisible by three.
		if(tmpList.Count%3>0)
		{
			for(int i=0;i<(tmpList.Count%3);i++)
			{
				tmpList.Add(null);
			}
		}

		// In SOULSTONE mode the list joined by the next loop was cleared, so only this list
		// contributes.
		foreach(LDCharacterProperty cProp in limitGradeAllSoulStoneCharacterList)
		{
			tmpList.Add(cProp);
		}
		foreach(LDCharacterProperty cProp in limitLevelAllSoulStoneCharacterList)
		{
			tmpList.Add(cProp);
		}

		// Clear empties the caller's list object; setting the parameter to null changes only this
		// method's local reference.
		if(IsClearBase)
		{
			baseList.Clear();
			baseList = null;
		}
		return tmpList;
	}
	
	
	// 임의의 캐릭터 리스트로 정렬해야하는데 ㅠㅠ
	public static List<LDCharacterProperty> SortCharacterInfo(List<LD.Character> charList, 
	                                                 List<LDCharacterProperty> baseList, 
	                                                 UIToggle[] attributeSortList,
	                                                 SortOptionType1 option1, 
	                                                 SortOptionType3 option2, bool IsClearBase, string type = "")
	{
		// This overload uses the same bucketing, padding and output order as the one above, but it
		// looks characters up in charList by charGrp instead of in NetdataManager, so any
		// character set can be ranked. An entry with no match in charList counts as grade 0 with 0
		// soul stones.
		List<LDCharacterProperty> tmpList = new List<LDCharacterProperty>();
		List<LDCharacterProperty> limitLevelCharacterList = new List<LDCharacterProperty>();
		List<LDCharacterProperty> limitLevelAllSoulStoneCharacterList = new List<LDCharacterProperty>();
		List<LDCharacterProperty> limitLevelNoSoulStoneCharacterList = new List<LDCharacterProperty>();
		List<LDCharacterProperty> limitGradeAllSoulStoneCharacterList = new List<LDCharacterProperty>();
		List<LDCharacterProperty> limitGradeNoSoulStoneCharacterList = new List<LDCharacterProperty>();
		bool IsNotUsingAttribute = true;
		for (int i = 0; i < attributeSortList.Length; i++)
		{
			if(attributeSortList[i].value)
			{
				IsNotUsingAttribute = false;
				break;
			}
		}
		foreach (LDCharacterProperty cProp in baseList)
		{
			if (cProp == null)
				continue;
			LD.Character _char = null;
			// This linear search keeps the first match. Each comparator below rescans charList on
			// every comparison and keeps the last match; the two differ only when charList holds
			// the same charGrp twice.
			foreach (LD.Character c in charList)
			{
				if (cProp.Evolution_Group_Index == c.charGrp)
				{
					_char = c;
					break;
				}
			}
			int gradeValue = _char == null ? 0 : _char.grade;
			int soulStoneValue = _char == null ? 0 : _char.soulStone;
			
			if(IsNotUsingAttribute == false && attributeSortList[cProp.Attribute -1] .value == false)
				continue;
			RowDataContainer.Char_List.DataSegment info = TableManager.GetChar_ListByCharGroupIndex(cProp.Evolution_Group_Index);
			if(gradeValue == 0)
			{
				if(TableManager.GetSoulStoneCount(cProp.Evolution_Group_Index, info.Start_Grade) > soulStoneValue)
				{
					if(cProp.Hero == 1)
						limitGradeAllSoulStoneCharacterList.Add(cProp);
					else
						limitLevelAllSoulStoneCharacterList.Add(cProp);
				}
				else
				{
					if(cProp.Hero == 1)
						limitGradeNoSoulStoneCharacterList.Add(cProp);
					else
						limitLevelNoSoulStoneCharacterList.Add(cProp);
				}
			}
			else
			{
				limitLevelCharacterList.Add(cProp);
			}
		}
		
		// Every option here sorts only the graded bucket; unlike the overload above, SOULSTONE
		// neither merges nor sorts the ungraded buckets.
		switch (option2)
		{
		case SortOptionType3.LEVEL:
		{
			if (option1 == SortOptionType1.DescendingOrder)
			{
				// Characters absent from charList are compared as level 0.
				limitLevelCharacterList.Sort((LDCharacterProperty a, LDCharacterProperty b) =>
				{
					LD.Character aChr = null;
					LD.Character bChr = null;
					foreach (LD.Character c in charList)
					{
						if (a.Evolution_Group_Index == c.charGrp)
						{
							aChr = c;
						}
						if (b.Evolution_Group_Index == c.charGrp)
						{
							bChr = c;
						}
					}
					int aValue = aChr == null ? 0 : aChr.level;
					int bValue = bChr == null ? 0 : bChr.level;
					return bValue.CompareTo(aValue);
				});
			}
			else
			{
				limitLevelCharacterList.Sort((LDCharacterProperty a, LDCharacterProperty b) =>
				{
					LD.Character aChr = null;
					LD.Character bChr = null;
					foreach (LD.Character c in charList)
					{
						if (a.Evolution_Group_Index == c.charGrp)
						{
							aChr = c;
						}
						if (b.Evolution_Group_Index == c.charGrp)
						{
							bChr = c;
						}
					}
					int aValue = aChr == null ? 0 : aChr.level;
					int bValue = bChr == null ? 0 : bChr.level;
					return aValue.CompareTo(bValue);
				});
			}
		}
		break;
		case SortOptionType3.GRADE:
		{
			if (option1 == SortOptionType1.DescendingOrder)
			{
				limitLevelCharacterList.Sort((LDCharacterProperty a, LDCharacterProperty b) =>
				{
					LD.Character aChr = null;
					LD.Character bChr = null;
					foreach (LD.Character c in charList)
					{
						if (a.Evolution_Group_Index == c.charGrp)
						{
							aChr = c;
						}
						if (b.Evolution_Group_Index == c.charGrp)
						{
							bChr = c;
						}
					}
					int aValue = aChr == null ? 0 : aChr.grade;
					int bValue = bChr == null ? 0 : bChr.grade;
					return bValue.CompareTo(aValue);
				});
			}
			else
			{
				limitLevelCharacterList.Sort((LDCharacterProperty a, LDCharacterProperty b) =>
				{
					LD.Character aChr = null;
					LD.Character bChr = null;
					foreach (LD.Character c in charList)
					{
						if (a.Evolution_Group_Index == c.charGrp)
						{
							aChr = c;
						}
						if (b.Evolution_Group_Index == c.charGrp)
						{
							bChr = c;
						}
					}
					int aValue = aChr == null ? 0 : aChr.grade;
					int bValue = bChr == null ? 0 : bChr.grade;
					return aValue.CompareTo(bValue);
				});
			}
		}
		break;
		case SortOptionType3.BATTLE_POINT:
		{
			if( option1 == SortOptionType1.DescendingOrder )
				limitLevelCharacterList.Sort((LDCharacterProperty a, LDCharacterProperty b) =>
				{
					LD.Character aChr = null;
					LD.Character bChr = null;
					foreach (LD.Character c in charList)
					{
						if (a.Evolution_Group_Index == c.charGrp)
						{
							aChr = c;
						}
						if (b.Evolution_Group_Index == c.charGrp)
						{
							bChr = c;
						}
					}
					// Stats are generated for both sides on every comparison, so this sort costs a
					// stat build per comparison rather than one per character.
					LDPawnStatInfo aStat = CharacterGenerator.GenerateStatInfo(a, aChr);
					LDPawnStatInfo bStat = CharacterGenerator.GenerateStatInfo(b, bChr);
					int aValue = GetCharacterStatStrength(aChr, a, aStat);
					int bValue = GetCharacterStatStrength(bChr, b, bStat);
					return bValue.CompareTo(aValue);
				});
			else
				limitLevelCharacterList.Sort((LDCharacterProperty a, LDCharacterProperty b) =>
				{
					LD.Character aChr = null;
					LD.Character bChr = null;
					foreach (LD.Character c in charList)
					{
						if (a.Evolution_Group_Index == c.charGrp)
						{
							aChr = c;
						}
						if (b.Evolution_Group_Index == c.charGrp)
						{
							bChr = c;
						}
					}
					LDPawnStatInfo aStat = CharacterGenerator.GenerateStatInfo(a, aChr);
					LDPawnStatInfo bStat = CharacterGenerator.GenerateStatInfo(b, bChr);
					int aValue = GetCharacterStatStrength(aChr, a, aStat);
					int bValue = GetCharacterStatStrength(bChr, b, bStat);
					return aValue.CompareTo(bValue);
				});
		}
		break;
		case SortOptionType3.SOULSTONE:
		{
			if (option1 == SortOptionType1.DescendingOrder)
			{
				limitLevelCharacterList.Sort((LDCharacterProperty a, LDCharacterProperty b) =>
				{
					LD.Character aChr = null;
					LD.Character bChr = null;
					foreach (LD.Character c in charList)
					{
						if (a.Evolution_Group_Index == c.charGrp)
						{
							aChr = c;
						}
						if (b.Evolution_Group_Index == c.charGrp)
						{
							bChr = c;
						}
					}
					int aValue = aChr == null ? 0 : aChr.soulStone;
					int bValue = bChr == null ? 0 : bChr.soulStone;
					return bValue.CompareTo(aValue);
				});
			}
			else
			{
				limitLevelCharacterList.Sort((LDCharacterProperty a, LDCharacterProperty b) =>
				{
					LD.Character aChr = null;
					LD.Character bChr = null;
					foreach (LD.Character c in charList)
					{
						if (a.Evolution_Group_Index == c.charGrp)
						{
							aChr = c;
						}
						if (b.Evolution_Group_Index == c.charGrp)
						{
							bChr = c;
						}
					}
					int aValue = aChr == null ? 0 : aChr.soulStone;
					int bValue = bChr == null ? 0 : bChr.soulStone;
					return aValue.CompareTo(bValue);
				});
			}
		}
		break;
		}

		foreach(LDCharacterProperty cProp in limitGradeNoSoulStoneCharacterList)
		{
			tmpList.Add(cProp);
		}
		foreach(LDCharacterProperty cProp in limitLevelNoSoulStoneCharacterList)
		{
			tmpList.Add(cProp);
		}
		foreach (LDCharacterProperty cProp in limitLevelCharacterList)
		{
			tmpList.Add(cProp);
		}
		
		// This is the same null padding as above: the list is filled to a multiple of three before
		// the short-of-stones groups are added.
		if(tmpList.Count%3>0)
		{
			for(int i=0;i<(tmpList.Count%3);i++)
			{
				tmpList.Add(null);
			}
		}
		foreach (LDCharacterProperty cProp in limitGradeAllSoulStoneCharacterList)
		{
			tmpList.Add(cProp);
		}
		foreach (LDCharacterProperty cProp in limitLevelAllSoulStoneCharacterList)
		{
			tmpList.Add(cProp);
		}
		// Clear empties the caller's list; the null assignment changes only the local parameter.
		if (IsClearBase)
		{
			baseList.Clear();
			baseList = null;
		}
		return tmpList;
	}
	/// <summary>
	/// Returns the stages that pass EnterAbleStageCheck, followed by those that fail, with each
	/// group sorted separately. With itemID 0, both groups use SortStageInfoLowIndex; otherwise
	/// they are ordered by drop rate for itemID, highest first.
	/// </summary>
	public static List<RowDataContainer.StageInfo.DataSegment> SortStageInfo(
		List<RowDataContainer.StageInfo.DataSegment> baseList,
		bool IsClearBase, 
		long itemID = 0
		)
	{
		List<RowDataContainer.StageInfo.DataSegment> tmpList = new List<RowDataContainer.StageInfo.DataSegment>();
		List<RowDataContainer.StageInfo.DataSegment> enterAbleList = new List<RowDataContainer.StageInfo.DataSegment>();
		List<RowDataContainer.StageInfo.DataSegment> enterNotAbleList = new List<RowDataContainer.StageInfo.DataSegment>();

		foreach(RowDataContainer.StageInfo.DataSegment stageInfo in baseList)
		{
			if( EnterAbleStageCheck(stageInfo) )
				enterAbleList.Add(stageInfo);
			else
				enterNotAbleList.Add(stageInfo);
		}
		if( itemID == 0 )
		{
			enterAbleList.Sort(SortStageInfoLowIndex);
			enterNotAbleList.Sort(SortStageInfoLowIndex);
		}
		else
		{
			// The drop rate comes from GetDropRateByStage with 5 as its second argument. Rates are
			// compared as exact floats, and equal rates fall back to StageID descending, so two
			// stages both at 0.2 order StageID 1005 before 1002.
			enterAbleList.Sort((RowDataContainer.StageInfo.DataSegment a, RowDataContainer.StageInfo.DataSegment b) =>
			{
				float aValue = GetDropRateByStage(a.StageID, 5, itemID);
				float bValue = GetDropRateByStage(b.StageID, 5, itemID);
				if (aValue == bValue)
				{
					return b.StageID.CompareTo(a.StageID);
				}
				else
				{
					return bValue.CompareTo(aValue);
				}
			});
			enterNotAbleList.Sort((RowDataContainer.StageInfo.DataSegment a, RowDataContainer.StageInfo.DataSegment b) =>
			{
				float aValue = GetDropRateByStage(a.StageID, 5, itemID);
				float bValue = GetDropRateByStage(b.StageID, 5, itemID);
				if (aValue == bValue)
				{
					return b.StageID.CompareTo(a.StageID);
				}
				else
				{
					return bValue.CompareTo(aValue);
				}
			});
		}
		
		foreach(RowDataContainer.StageInfo.DataSegment stageInfo in enterAbleList)
		{
			tmpList.Add(stageInfo);
		}
		foreach(RowDataContainer.StageInfo.DataSegment stageInfo in enterNotAbleList)
		{
			tmpList.Add(stageInfo);
		}
		
		// IsSearchAndEnterStage passes true here with a list it built only for this call.
		if(IsClearBase)
		{
			baseList.Clear();
			baseList = null;
		}
		
		return tmpList;
	}

	#region CHARACTER_LIST
	/// <summary>
	/// Returns a new list of the given characters, optionally limited to one position, with
	/// characters that match the attribute chosen by sortType2 placed first and the rest after.
	/// LEVEL, GRADE and BATTLE_POINT put every character in the second group.
	/// </summary>
	public static List<LD.Character> SortCharacterInfo( List<LD.Character> list, CHARACTER_POSITION position, SortOptionType1 sortType1, SortOptionType2 sortType2 )
	{
		List<LD.Character> totalList = new List<LD.Character>();
		List<LD.Character> tmpList = new List<LD.Character>();
		List<LD.Character> enableAttribList = new List<LD.Character>();
		List<LD.Character> disableAttribList = new List<LD.Character>();

		if( position == CHARACTER_POSITION.ALL )
		{
			// ALL reuses the caller's list reference; the list is only read, and the result is
			// always a separate list.
			tmpList = list;
		}
		else
		{
			foreach( var _char in list )
			{
				RowDataContainer.Char_List.DataSegment _info = TableManager.GetChar_ListByCharGroupIndex(_char.charGrp);
				
				// The table row's integer Position is compared with the integer value of the enum.
				if( _info.Position == (int)position )
				{
					tmpList.Add( _char );
				}
			}
		}

		foreach( var _char in tmpList )
		{
			RowDataContainer.Char_List.DataSegment _info = TableManager.GetChar_ListByCharGroupIndex(_char.charGrp);
			
			// A sortType2 value not listed in this switch adds the character to neither group, so
			// that character is left out of the result.
			switch( sortType2 )
			{
			case SortOptionType2.LEVEL:
			case SortOptionType2.GRADE:
			case SortOptionType2.BATTLE_POINT:
				disableAttribList.Add( _char );
				break;
				
			case SortOptionType2.EARTH:
				if( _info.Attribute == (int)ATTRIBUTE.EARTH )
					enableAttribList.Add( _char );
				else
					disableAttribList.Add( _char );
				break;
				
			// WATER matches the AQUA attribute.
			case SortOptionType2.WATER:
				if( _info.Attribute == (int)ATTRIBUTE.AQUA )
					enableAttribList.Add( _char );
				else
					disableAttribList.Add( _char );
				break;
				
			case SortOptionType2.FIRE:
				if( _info.Attribute == (int)ATTRIBUTE.FIRE )
					enableAttribList.Add( _char );
				else
					disableAttribList.Add( _char );
				break;
				
			case SortOptionType2.WIND:
				if( _info.Attribute == (int)ATTRIBUTE.WIND )
					enableAttribList.Add( _char );
				else
					disableAttribList.Add( _char );
				break;
				
			case SortOptionType2.LIGHT:
				if( _info.Attribute == (int)ATTRIBUTE.LIGHT )
					enableAttribList.Add( _char );
				else
					disableAttribList.Add( _char );
				break;
				
			case SortOptionType2.DARK:
				if( _info.Attribute == (int)ATTRIBUTE.DARK )
					enableAttribList.Add( _char );
				else
					disableAttribList.Add( _char );
				break;
			}
		}

		// The attribute options fall to the default branch, so both groups are ordered by level.
		switch( sortType2 )
		{
		case SortOptionType2.GRADE:
			if( sortType1 == SortOptionType1.DescendingOrder )
			{
				enableAttribList.Sort( SortCharacterInfoHighGrade );
				disableAttribList.Sort( SortCharacterInfoHighGrade );
			}
			else
			{
				enableAttribList.Sort( SortCharacterInfoLowGrade );
				disableAttribList.Sort( SortCharacterInfoLowGrade );
			}
			break;
			
		case SortOptionType2.BATTLE_POINT:
			if( sortType1 == SortOptionType1.DescendingOrder )
			{
				SortCharBattlePoints(enableAttribList, true);
				SortCharBattlePoints(disableAttribList, true);
			}
			else
			{
				SortCharBattlePoints(enableAttribList, false);
				SortCharBattlePoints(disableAttribList, false);
			}
			break;
			
		default:
			if( sortType1 == SortOptionType1.DescendingOrder )
			{
				enableAttribList.Sort( SortCharacterInfoHighLevel );
				disableAttribList.Sort( SortCharacterInfoHighLevel );
			}
			else
			{
				enableAttribList.Sort( SortCharacterInfoLowLevel );
				disableAttribList.Sort( SortCharacterInfoLowLevel );
			}
			break;
		}
		
		// The matching-attribute group goes first, then the rest.
		foreach( LD.Character _char in enableAttribList )
			totalList.Add( _char );
		
		foreach( LD.Character _char in disableAttribList )
			totalList.Add( _char );

		return totalList;	
	}

	/// <summary>
	/// Works like the overload above, but reads all owned characters from NetdataManager and
	/// filters them first. Characters whose charGrp has no row from GetSoulStoneByValue1 are
	/// dropped. When bSelectable is true, ungraded characters short of their start-grade soul
	/// stones are dropped, and a mask other than -1 drops attributes outside it.
	/// </summary>
	public static List<LD.Character> SortCharacterInfo( CHARACTER_POSITION position, SortOptionType1 sortType1, SortOptionType2 sortType2, bool bSelectable = false, int AvaliableAttirbuteBit = -1 )
	{
		List<LD.Character> totalList = new List<LD.Character>();
		List<LD.Character> tmpList = Singleton<GameManager>.instance.NetdataManager.GetCharacterList();
		List<LD.Character> enableAttribList = new List<LD.Character>();
		List<LD.Character> disableAttribList = new List<LD.Character>();
		
		foreach( var _char in tmpList )
		{
			if(TableManager.GetSoulStoneByValue1(_char.charGrp) == null)
				continue;
			
			RowDataContainer.Char_List.DataSegment _list = TableManager.GetChar_ListByCharGroupIndex(_char.charGrp);
			
			// For example, grade 0 with 18 soul stones against a requirement of 20 is skipped when
			// bSelectable is true; with 20 or more soul stones the character stays.
			if( bSelectable && _char.grade == 0 && _char.soulStone < TableManager.GetSoulStoneCount(_char.charGrp, _list.Start_Grade))
			{
				continue;
			}
			
			// The character's attribute bit must lie wholly inside the mask, meaning ANDing it
			// with the mask must leave it unchanged; a mask of -1 turns this filter off.
			if( AvaliableAttirbuteBit != -1 && (ToAttributeBit((ATTRIBUTE)_list.Attribute) & AvaliableAttirbuteBit) != ToAttributeBit((ATTRIBUTE)_list.Attribute) )
			{
				continue;
			}
			
			if( position == CHARACTER_POSITION.ALL )
			{
				totalList.Add( _char );
			}
			else
			{
				RowDataContainer.Char_List.DataSegment _info = TableManager.GetChar_ListByCharGroupIndex(_char.charGrp);
				
				if( _info.Position == (int)position )
				{
					totalList.Add( _char );
				}
			}
		}
		
		// This drops only the local reference; the list returned by NetdataManager is not changed.
		tmpList = null;
		
		foreach( var _char in totalList )
		{
			RowDataContainer.Char_List.DataSegment _info = TableManager.GetChar_ListByCharGroupIndex(_char.charGrp);
			
			// As in the overload above, sortType2 values not listed here drop the character.
			switch( sortType2 )
			{
			case SortOptionType2.LEVEL:
			case SortOptionType2.GRADE:
			case SortOptionType2.BATTLE_POINT:
				disableAttribList.Add( _char );
				break;
				
			case SortOptionType2.EARTH:
				if( _info.Attribute == (int)ATTRIBUTE.EARTH )
					enableAttribList.Add( _char );
				else
					disableAttribList.Add( _char );
				break;
				
			case SortOptionType2.WATER:
				if(_info.Attribute == (int)ATTRIBUTE.AQUA )
					enableAttribList.Add( _char );
				else
					disableAttribList.Add( _char );
				break;
				
			case SortOptionType2.FIRE:
				if( _info.Attribute == (int)ATTRIBUTE.FIRE )
					enableAttribList.Add( _char );
				else
					disableAttribList.Add( _char );
				break;
				
			case SortOptionType2.WIND:
				if( _info.Attribute == (int)ATTRIBUTE.WIND )
					enableAttribList.Add( _char );
				else
					disableAttribList.Add( _char );
				break;
				
			case SortOptionType2.LIGHT:
				if( _info.Attribute == (int)ATTRIBUTE.LIGHT )
					enableAttribList.Add( _char );
				else
					disableAttribList.Add( _char );
				break;
				
			case SortOptionType2.DARK:
				if( _info.Attribute == (int)ATTRIBUTE.DARK )
					enableAttribList.Add( _char );
				else
					disableAttribList.Add( _char );
				break;
			}
		}
		
		switch( sortType2 )
		{
		case SortOptionType2.GRADE:
			if( sortType1 == SortOptionType1.DescendingOrder )
			{
				enableAttribList.Sort( SortCharacterInfoHighGrade );
				disableAttribList.Sort( SortCharacterInfoHighGrade );
			}
			else
			{
				enableAttribList.Sort( SortCharacterInfoLowGrade );
				disableAttribList.Sort( SortCharacterInfoLowGrade );
			}
			break;
		case SortOptionType2.BATTLE_POINT:
		{
			if( sortType1 == SortOptionType1.DescendingOrder )
			{
				SortCharBattlePoints(enableAttribList, true);
				SortCharBattlePoints(disableAttribList, true);
			}
			else
			{
				SortCharBattlePoints(enableAttribList, false);
				SortCharBattlePoints(disableAttribList, false);
			}
		}
			break;
			
		default:
			if( sortType1 == SortOptionType1.DescendingOrder )
			{
				enableAttribList.Sort( SortCharacterInfoHighLevel );
				disableAttribList.Sort( SortCharacterInfoHighLevel );
			}
			else
			{
				enableAttribList.Sort( SortCharacterInfoLowLevel );
				disableAttribList.Sort( SortCharacterInfoLowLevel );
			}
			break;
		}
		
		// totalList is reused for the output once its filtered contents have been split into the
		// two groups.
		totalList.Clear();
		
		foreach( LD.Character _char in enableAttribList )
			totalList.Add( _char );
		
		foreach( LD.Character _char in disableAttribList )
			totalList.Add( _char );
		
		return totalList;
	}
	#endregion
	
	#region JEWEL, AUGMENTATION
	/// <summary>
	/// Returns the gids of all account jewels, with those whose enchant-status JewelType equals
	/// jewelType first. Each group is ordered by level through SortJewelInfoHighLevel or
	/// SortJewelInfoLowLevel.
	/// </summary>
	public static List<long> SortJewelInfo( SortOptionType1 sortType1, JEWEL_TYPE jewelType )
	{
		List<LD.Jewel> enableList = new List<LD.Jewel>();
		List<LD.Jewel> disableList = new List<LD.Jewel>();
		
		foreach( var jewel in Singleton<GameManager>.instance.NetdataManager.GetAccJewelList() )
		{
			// The enchant status row is looked up by each jewel's idx, and its integer JewelType
			// is cast to the enum for the comparison.
			if( jewelType == (JEWEL_TYPE)TableManager.GetEnchantStatusByID(jewel.idx).JewelType )
			{
				enableList.Add( jewel );
			}
			else
			{
				disableList.Add( jewel );
			}
		}
		
		if( sortType1 == SortOptionType1.DescendingOrder )
		{
			enableList.Sort( SortJewelInfoHighLevel );
			disableList.Sort( SortJewelInfoHighLevel );
		}
		else
		{
			enableList.Sort( SortJewelInfoLowLevel );
			disableList.Sort( SortJewelInfoLowLevel );
		}
		
		List<long> totalList = new List<long>();
		
		foreach( LD.Jewel jewel in enableList )
			totalList.Add( jewel.gid );
		
		foreach( LD.Jewel jewel in disableList )
			totalList.Add( jewel.gid );
		
		return totalList;
	}

	/// <summary>
	/// Returns the gids of all account spirits, ordered by level or by the table Grade looked up
	/// from each spirit's idx.
	/// </summary>
	public static List<long> SortSpiritInfo( SortOptionType1 sortType1, CharacterListSpiritInven.SpiritSort sortType2 )
	{
		List<LD.Spirit> totalList = new List<LD.Spirit>();
		
		foreach( var jewel in Singleton<GameManager>.instance.NetdataManager.GetAccSpiritList() )
		{
			totalList.Add( jewel );
		}

		// A sortType2 other than LEVEL or GRADE, or a sortType1 that is neither order, leaves the
		// account list order unchanged. List.Sort is not stable, so spirits with equal keys may
		// change their relative order.
		switch( sortType2 )
		{
		case CharacterListSpiritInven.SpiritSort.LEVEL:
			if( sortType1 == SortOptionType1.DescendingOrder )
			{
				totalList.Sort( (x, y) => y.level.CompareTo(x.level) );
			}
			else if( sortType1 == SortOptionType1.AscendingOrder )
			{
				totalList.Sort( (x, y) => x.level.CompareTo(y.level) );
			}
			break;
		case CharacterListSpiritInven.SpiritSort.GRADE:
			if( sortType1 == SortOptionType1.DescendingOrder )
			{
				totalList.Sort( (x, y) =>
				               {
					// Both Spirit table rows are fetched on every comparison.
					RowDataContainer.Spirit.DataSegment a = TableManager.GetSpiritByIndex(x.idx);
					RowDataContainer.Spirit.DataSegment b = TableManager.GetSpiritByIndex(y.idx);
					return b.Grade.CompareTo(a.Grade);
				} );
			}
			else if( sortType1 == SortOptionType1.AscendingOrder )
			{
				totalList.Sort( (x, y) =>
				               {
					RowDataContainer.Spirit.DataSegment a = TableManager.GetSpiritByIndex(x.idx);
					RowDataContainer.Spirit.DataSegment b = TableManager.GetSpiritByIndex(y.idx);
					return a.Grade.CompareTo(b.Grade);
				} );
			}
			break;
		}

		List<long> realList = new List<long>();

		foreach( LD.Spirit spirit in totalList )
			realList.Add( spirit.gid );

		return realList;
	}
	#endregion

	/// <summary>
	/// Returns true only for the six ticket currency types listed; every other value returns false.
	/// </summary>
	public static bool IsRandomSelectBox(int currencyType)
	{
		switch( currencyType )
		{
		case CURRENCY_TYPE.CHARACTER_PICK_TICKET:
		case CURRENCY_TYPE.CHARACTER_CHOICE_TICKET:
		case CURRENCY_TYPE.JEWEL_GACHA_TICKET:
		case CURRENCY_TYPE.JEWEL_CHOICE_TICKET:
		case CURRENCY_TYPE.SPIRIT_GACHA_TICKET:
		case CURRENCY_TYPE.SPIRIT_CHOICE_TICKET:
			return true;
		}
		
		return false;
	}
	
	#region ITEM_SEARCH
	/// <summary>
	/// Collects the stages whose StageItem row lists itemListID. Each row adds its stage at most
	/// once, but two rows with the same StageID would each add it. Rows whose StageID has no
	/// StageInfo are skipped.
	/// </summary>
	public static List<RowDataContainer.StageInfo.DataSegment> GetNonOverlapDungeonIDStageInfos(long itemListID)
	{
		List<RowDataContainer.StageInfo.DataSegment> _dataList = new List<RowDataContainer.StageInfo.DataSegment>();
		
		foreach(RowDataContainer.StageItem.DataSegment si in TableManager.GetStageItemArray())
		{
			RowDataContainer.StageInfo.DataSegment iniDataTable = TableManager.GetStageInfoByStageID(si.StageID);
			if( iniDataTable == null )
				continue;
			
			try
			{
				// Item entries are read up to the first 0, which ends the list, so entries after a
				// 0 are never checked.
				foreach(long item in si.Item)
				{
					if( item == 0 )
						break;
					else if( item == itemListID )
					{
						_dataList.Add(iniDataTable); // 중복된 스테이지는 하나만 저장함
						break;
					}
				}
			}
			catch (Exception)
			{
				// Any exception while scanning a row is logged as a warning, and the scan moves on
				// to the next row.
				Debug.LogWarning ("Exception Catch!!!.." );
			}		
		}
		return _dataList;
	}
	
	/// <summary>
	/// Returns true when any material gathered by GetMaterialList for itemListID can be found in an
	/// enterable stage; an empty material list gives false.
	/// </summary>
	public static bool IsSearchAbleByChilds(long itemListID)
	{
		List<long> itemList = new List<long>();
		GetMaterialList(itemList, itemListID);
		
		foreach( long item in itemList )
		{
			if( IsSearchAndEnterStage( item ) )
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// This variant skips materials the account already holds enough of. With a single material, it
	/// returns that material's stage check directly, and with none it returns false.
	/// </summary>
	public static bool IsSearchAbleByChilds_P(long itemListID)
	{
		List<long> itemList = new List<long>();
		GetMaterialList(itemList, itemListID);

		if( itemList.Count == 1 )
		{
			foreach( long item in itemList )
			{
				if( IsSearchAndEnterStage( item ) )
				{
					return true;
				}
				
				return false;
			}
		}
		else
		{
			foreach( long item in itemList )
			{
				// The improvement chart is keyed by itemListID, so the same row is fetched on
				// every pass.
				RowDataContainer.Materials_Improvement.DataSegment chart = TableManager.GetMaterialsImprovementByParts(itemListID);
				
				if (chart != null)
				{
					if (chart.Material.ContainsKey(item) == true)
					{
						// Compares the required count with the owned count, where an unowned item
						// counts as 0. Needing 3 and holding 5 skips this material; needing 3 and
						// holding 2 goes on to the stage check.
						int count = chart.Material[item];
						LD.Item item_DB = Singleton<GameManager>.instance.NetdataManager.GetAccItemByItemID(item);
						int haveCount = item_DB == null ? 0 : item_DB.count;
						
						if (itemList.Count > 1)
						{
							if (haveCount >= count)
							{
								continue;
							}
						}
					}
				}

				if( IsSearchAndEnterStage( item ) )
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Returns false at once unless IsSearchAble passes. Otherwise it gathers the stages that list
	/// the item, orders them through SortStageInfo (which clears the temporary input list), and
	/// returns true at the first stage that passes EnterAbleStageCheck.
	/// </summary>
	public static bool IsSearchAndEnterStage(long itemListID)
	{
		if( IsSearchAble(itemListID) == false )
			return false;
					
		// itemListID is a long, so this call resolves to the item overload of
		// GetNonOverlapDungeonIDStageInfos, not the soul stone overload that takes an int.
		List<RowDataContainer.StageInfo.DataSegment> list = SortStageInfo(
			GetNonOverlapDungeonIDStageInfos(itemListID), true );
		
		foreach( RowDataContainer.StageInfo.DataSegment _stageInfo in list)
		{
			if( EnterAbleStageCheck(_stageInfo) == true )
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Runs the same scan as the item overload above, but adds the StageInfo lookup result without
	/// a null check and without exception handling.
	/// </summary>
	public static List<RowDataContainer.StageInfo.DataSegment> GetStageInfoByItemListID(long itemListID)
	{
		List<RowDataContainer.StageInfo.DataSegment> _dataList = new List<RowDataContainer.StageInfo.DataSegment>();
		
		foreach(RowDataContainer.StageItem.DataSegment si in TableManager.GetStageItemArray())
		{
			foreach(long item in si.Item)
			{
				if( item == 0 )
					break;
				else if( item == itemListID )
				{
					_dataList.Add(TableManager.GetStageInfoByStageID(si.StageID));
					break;
				}
			}
		}
		return _dataList;
	}
	
	
	/// <summary>
	/// This is the soul stone counterpart of the item overload: it scans each row's SoulStone
	/// entries up to the first 0. An int argument selects this overload, while a long argument
	/// selects the item version.
	/// </summary>
	public static List<RowDataContainer.StageInfo.DataSegment> GetNonOverlapDungeonIDStageInfos(int soulStoneValue)
	{
		List<RowDataContainer.StageInfo.DataSegment> _dataList = new List<RowDataContainer.StageInfo.DataSegment>();
		
		foreach(RowDataContainer.StageItem.DataSegment si in TableManager.GetStageItemArray())
		{
			RowDataContainer.StageInfo.DataSegment iniDataTable = TableManager.GetStageInfoByStageID(si.StageID);
			if( iniDataTable == null )
				continue;
			
			// Each long entry is compared with the int value after the int is widened.
			foreach(long item in si.SoulStone)
			{
				if( item == 0 )
					break;
				else if( item == soulStoneValue )
				{
					_dataList.Add(iniDataTable); // 중복된 스테이지는 하나만 저장함
					break;
				}
			}
		}
		return _dataList;
	}

	/// <summary>
	/// Runs the same scan as above, but adds the lookup result without checking it for null.
	/// </summary>
	public static List<RowDataContainer.StageInfo.DataSegment> GetStageInfoBySoulStoneValue(int value)
	{
		List<RowDataContainer.StageInfo.DataSegment> _dataList = new List<RowDataContainer.StageInfo.DataSegment>();
		
		foreach(RowDataContainer.StageItem.DataSegment si in TableManager.GetStageItemArray())
		{
			foreach(long item in si.SoulStone)
			{
				if( item == 0 )
					break;
				else if( item == value )
				{
					_dataList.Add(TableManager.GetStageInfoByStageID(si.StageID));
					break;
				}
			}
		}
		return _dataList;
	}
	#endregion
}
