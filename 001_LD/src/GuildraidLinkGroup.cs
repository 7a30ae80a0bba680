/*
 * Builds a guild raid link's monster team from LinkInfo rows and restores a carried-over HP when
 * the link starts. SetPlayerList groups the rows by ColumnDistance. For each row it spawns the
 * monster object, places it relative to the link's box collider, and wires a new
 * LDDragonController with skill and affector controllers, stats, skills and auras before it
 * possesses the pawn. The highest-graded monster at boss grade or above becomes
 * BossPlayerController and gets the boss info UI. LinkStart then overwrites every monster's HP
 * with the clan monster health.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildraidLinkGroup : LinkGroup
{
    public override void SetPlayerList(RowDataContainer.LinkInfo.DataSegment[] LinkInfos)
    {
        // Rows with the same ColumnDistance share a list in input order; distances 0, 0, 1 give
        // {0: [row0, row1], 1: [row2]}, and the index within the list feeds GetPosition.
        Dictionary< int, List< RowDataContainer.LinkInfo.DataSegment > > DicColumns = new Dictionary< int, List< RowDataContainer.LinkInfo.DataSegment > >();
        for ( int i = 0; i < LinkInfos.Length; i++ )
        {
            if ( !DicColumns.ContainsKey( LinkInfos[i].ColumnDistance ) )
                 DicColumns.Add( LinkInfos[i].ColumnDistance, new List< RowDataContainer.LinkInfo.DataSegment >() );

             DicColumns[ LinkInfos[i].ColumnDistance ].Add( LinkInfos[i] );
        }

        // Highest boss grade seen so far; because the comparison below is strict, the first of
        // several equal-grade bosses is kept.
        int nEliteGrade = 0;
        LDPlayerController kBossController = null;

        foreach( int ColumnDistance in DicColumns.Keys )
        {
            for( int i = 0; i < DicColumns[ ColumnDistance ].Count; i++ )
            {
                LDCharacterProperty kMonsterProperty = new LDCharacterProperty( DicColumns[ ColumnDistance ][i].MonsterID );
                GameObject go = CharacterGenerator.GenerateCharacter(kMonsterProperty, (LD.Spirit)null);
                // The NavMeshAgent stays off while the object is placed and possessed, and is
                // turned back on afterwards.
                go.GetComponent<NavMeshAgent>().enabled = false;
                Vector3 goalPosition = Vector3.zero;
                // The goal sits half the collider's z size ahead of the link's local origin; each
                // monster's DefaultPosition is that goal minus the offset GetPosition gives for
                // its column, index and column count.
                goalPosition.z += (collider as BoxCollider).size.z/2f;
                Vector3 DefaultPosition = goalPosition - GetPosition( ColumnDistance, i, DicColumns[ ColumnDistance ].Count );
                go.transform.parent = transform;
                go.transform.localPosition = DefaultPosition;
                go.transform.localScale = Variable.GetVector3(DicColumns[ ColumnDistance ][i].Scale, DicColumns[ ColumnDistance ][i].Scale, DicColumns[ ColumnDistance ][i].Scale);
                go.transform.localEulerAngles = Variable.GetVector3(0f, 180f, 0f);

                LDPlayerController kController = new LDDragonController();

                kController.skillController = new LDSkillController();
                kController.skillController.Initialize(kController);

                kController.affectorController = new LDAffectorsController();
                kController.affectorController.Initialize(kController);

                kController.SetLDPawnStat(CharacterGenerator.GenerateStatInfo(kMonsterProperty, DicColumns[ColumnDistance][i].Monster_Grade, DicColumns[ColumnDistance][i].MonsterLevel));

                // Slots advance only for non-zero skill ids, so ids {0, A, B} fill slots 0 and 1
                // with no gap.
                int skillSlot = 0;
                foreach( long skillId in DicColumns[ ColumnDistance ][i].Monster_Skill.Keys )
                {
                    if( skillId == 0 ) continue;

                    LDSkillProperty kCurSkill = new LDSkillProperty(skillId, DicColumns[ ColumnDistance ][i].Monster_Skill[ skillId ]);
                    LDUsableSlotAgent kSlotAgent = kController.skillController.RegisterEntity(skillSlot, System.Type.GetType( Util.GetTypeName(kCurSkill.TypeClassName)),
                                                                                       typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
                    kSlotAgent.SetProperty(kCurSkill);

                    skillSlot++;
                }

                foreach( long AuraId in DicColumns[ ColumnDistance ][i].Monster_Aura.Keys )
                {
                    if( AuraId == 0 ) continue;
                    AuraGenerator.GenerateAura(AuraId, DicColumns[ ColumnDistance ][i].Monster_Aura[ AuraId ], kController);
                }

                kController.DefaultPosition = DefaultPosition;
                LinkTeam.PlayerList.Add(kController);
                kController.OnInitialize ();

                // Regeneration is zeroed after OnInitialize, so monsters do not recover HP or MP.
                kController.GetLDPawnStat().DeltaRegenHP = 0;
                kController.GetLDPawnStat().DeltaRegenMP = 0;

                kController.GetLDPawnStat().Gid = Singleton<GameManager>.instance.GamedataManager.PopMonsterGid(DicColumns[ColumnDistance][i].Index);

                kController.OnPossess(go.GetComponent<Pawn>());

                // ELITE grade and above get the elite info UI; the chosen boss is switched to the
                // boss UI after the loop.
                if(DicColumns[ColumnDistance][i].Monster_Grade >= (int)MONSTER_GRADE.ELITE)
                    kController.SetPlayerInfoUI(UI_OBJECT.ELITE_PAWN_INFO_UI);
                else
                    kController.SetPlayerInfoUI(UI_OBJECT.ENEMY_PAWN_INFO_UI);

                if(DicColumns[ ColumnDistance ][i].Monster_Grade >= (int)MONSTER_GRADE.BOSS && nEliteGrade < DicColumns[ ColumnDistance ][i].Monster_Grade)
                {
                    nEliteGrade = DicColumns[ ColumnDistance ][i].Monster_Grade;
                    kBossController = kController;
                }

                go.GetComponent<NavMeshAgent>().enabled = true;
              
                kController.GetLDPawn().kLocaleChunk.TextureCache();

                kController.bUseAutoSkill = true;
            }
        }

        // Stays null when no row reaches BOSS grade, and then no boss UI is set.
        BossPlayerController = kBossController;

        if ( BossPlayerController != null )
             BossPlayerController.SetPlayerInfoUI(UI_OBJECT.BOSS_PAWN_INFO_UI);
    }

    public override void LinkStart(TeamController OtherTeamController)
    {
        base.LinkStart(OtherTeamController);
        // Every monster gets the same HP: the value GuildraidGame stored when phase one ended, or
        // zero after the boss fell.
        for(int i = 0; i < LinkTeam.PlayerList.Count; i++)
            LinkTeam.PlayerList[i].GetLDPawnStat().HP = Singleton<GameManager>.instance.GamedataManager.GetClanMonsterData().health;
    }
}
