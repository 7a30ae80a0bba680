/*
 * A stat buff driven by an LDBuffProperty. Parameter names the stat to change, Values[0] gives the
 * amount, and BuffCode doubles as the tick interval. A buff with BuffCode 0 applies once on enter
 * and is reversed on finish, while a buff with a positive BuffCode applies on every interval tick.
 * The effect object is taken from the pool on enter and given back on finish.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/*

#LDAffector_Stat

CUR_HP(체력) 증/감
CUR_MP(마나) 증/감

ATK[공격력]
ATK_SPD[공격속도]
CRT[치명타율]
CRT_DMG[치명타 데미지율]
CDT[방어관통]
PHY_CRIT_THRESH[물리 밸런스 수치] 

Hit
Dodge
Incoq[cc기 공격 성공율]
Block[차단율]
StatResist[cc기 방어 성공율]

Rabi
AMS
Transfer[TransL - 영혼 응집율]

STR
CON
DEX
INT
WIS
CHA[기본 능력치]

SPR[기력재생력]

p_hitresist[피격시 경직도(저항정도를 수치화)]
m_hitresist

HP
SP[스태미너]
MP

HP_RECOVERY[초당 체력회복량(*활력 산출값)]
MP_RECOVERY[초당 정신력회복량(*오로라량 산출값)]

Values[0]		--	증가/감소값		--	기본 값 -1

BuffCode 		--	Delay (지연 시간)
				0 == 즉시 돌입

*/
public class LDAffector_StatBuff : LDAffector
{
    public LDBuffProperty kProperty;

    public int iAttackerGroupIndex = 0;
    public int iAttackerTeamNumber = 0;
    public int iAttributeIndex = 0;

    public float AttackerSPC = 0f;
    public float AttackerHealRate = 1f;

    public List<float> AttackValue = new List<float>();


    public virtual void ApplyBuff()
    {
        switch (TypeConverter.ConvertType(kProperty.Parameter))
        {
            case TypeConverter.TYPE.CUR_HP:
                // The heal is Values[0], plus BuffCode × the SPR_BUFFREGEN constant × the pawn's
                // SPR, plus BuffCode × the SPC_CUR_HP_ADD constant × AttackerSPC. With Values[0]
                // 10, BuffCode 2, constants 0.5 and 1, SPR 4 and AttackerSPC 3, that is 10 + 4 + 6
                // = 20.
                kPlayerController.Heal(kProperty.Values[0] + kProperty.BuffCode * TableManager.GetFixCByParameter("SPR_BUFFREGEN").Value * kPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.SPR) + kProperty.BuffCode * TableManager.GetFixCByParameter("SPC_CUR_HP_ADD").Value * this.AttackerSPC, iAttackerGroupIndex, iAttackerTeamNumber, AttackerHealRate);
                break;
            case TypeConverter.TYPE.CUR_MP:
                kPlayerController.MPHeal(kProperty.Values[0], iAttackerGroupIndex);
                break;
            default:
                // Any other stat gets Values[0] added through ApplyData, or 0 when Values is
                // empty.
                kPlayerController.GetLDPawnStat().ApplyData(TypeConverter.ConvertType(kProperty.Parameter), kProperty.Values.Count > 0 ? kProperty.Values[0] : 0, false);
                break;
        }
    }

    public override bool AllowOverlap()
    {
        return true;
    }

    public override void OnPostInitialize()
    {
        base.OnPostInitialize();
        this.fRemainIntervalTime = this.fIntervalTime = kProperty.BuffCode;
        this.fRemainTime = kProperty.Duration;
        if (kProperty.Duration <= 0f)
            this.fRemainTime = -1f;
    }

    public override void OnWhileAffector()
    {
    }

    public override void OnIntervalAffector()
    {
        base.OnIntervalAffector();

        ApplyBuff();
    }

    public virtual void OnEnterAffector(LDAffector_StatBuff[] arrExistAffectors)
    {
        if (!string.IsNullOrEmpty(kProperty.BuffEffect) && kProperty.BuffEffect != "0")
        {
            // The effect is spawned far off at (1000, 0, 1000) and then attached to the pawn's
            // locator.
            kEFXObject = LDResourceManager.LoadBundlePrefabUsingPool(kProperty.BuffEffect, Variable.GetVector3(1000.0f, 0.0f, 1000.0f), Quaternion.Euler(Vector3.one));
            if (kEFXObject != null)
            {
                kPawn.EFXAttachToLocator(kEFXObject);
            }
        }

        // Only immediate buffs apply here: those with a recognized Parameter and an interval of 0
        // or less. Interval buffs wait for OnIntervalAffector instead.
        if (TypeConverter.ConvertType(kProperty.Parameter) != TypeConverter.TYPE.UNDIFINED && this.fIntervalTime <= 0)
            ApplyBuff();
    }

    public virtual void OnFinishAffector(LDAffector_StatBuff[] arrExistAffectors)
    {
		if (kEFXObject != null)
		{
			if( !Singleton<GameManager>.instance.LDPoolManager.ReturnPoolObject(kEFXObject))
				UnityEngine.Object.Destroy( kEFXObject ) ;
			kEFXObject = null;
		}

        // Undoes an immediate buff by applying the negated Values[0], so +5 becomes -5. This is
        // skipped when the pawn's HP is 0 or below.
        if (kProperty.BuffCode == 0 && kPlayerController.GetLDPawnStat().HP > 0.0f)
            kPlayerController.GetLDPawnStat().ApplyData(TypeConverter.ConvertType(kProperty.Parameter), kProperty.Values.Count > 0 ? kProperty.Values[0] * -1.0f : 0, false);
    }
}
