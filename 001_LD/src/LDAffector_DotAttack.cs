/*
 * A damage-over-time affector that deals damage on entry, when its interval is 0 or below, and on
 * each interval. Every tick adds the caster bonus stored in AttackValue, the property's base value
 * and an SPC-scaled term, and passes the number of same-Parameter affectors in
 * LDAffectorSet_DotAttack as the stack count. Entry attaches the buff effect, and finish returns
 * it to the pool.
 */
using UnityEngine;

public class LDAffector_DotAttack : LDAffector_StatBuff
{
    public LDAffectorSet_DotAttack kDotAffectorSet { get { return kAffectorSet as LDAffectorSet_DotAttack; } }


    /// <summary>
    /// Left empty, so an overlap does not merge or extend the existing affector.
    /// </summary>
    public override void OnWasOverlaped(Affector kOverlapedAffector)
    {
    }

    public override void OnPostInitialize()
    {
        base.OnPostInitialize();

    }
    public override void OnIntervalAffector()
    {
        base.OnIntervalAffector();
        DotAttack();
    }
    /// <summary>
    /// Builds the target-side bonus from TAKE_DOT plus the TAKE stat for this element, then asks
    /// the owner's controller for the damage and applies it.
    /// </summary>
    private void DotAttack()
    {
        float AdditionalDamage = kPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.TAKE_DOT);
        switch (TypeConverter.ConvertType(kProperty.Parameter))
        {
            case TypeConverter.TYPE.IGNITE:
                AdditionalDamage += kPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.TAKE_IGNITE);
                break;
            case TypeConverter.TYPE.DISEASE:
                AdditionalDamage += kPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.TAKE_DISEASE);
                break;
            case TypeConverter.TYPE.POISON:
                AdditionalDamage += kPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.TAKE_POISON);
                break;
            case TypeConverter.TYPE.BLEED:
                AdditionalDamage += kPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.TAKE_BLEED);
                break;
        }

        // The stack count defaults to 1 and otherwise equals the number of same-Parameter
        // affectors in the set, this one included if it is still listed.
        int DotStackValue = 1;
        LDAffector_DotAttack[] FindArray = kDotAffectorSet.FindSameAffectors(this);
        if (FindArray != null)
        {
            DotStackValue = FindArray.Length;
        }

        float GiveDotDamage = 0f;
        // This is the caster bonus that Generatebuff appended. It stays 0 when no caster was
        // given.
        if (this.AttackValue.Count > 0)
        {
            GiveDotDamage = this.AttackValue[0];
        }

        // The base damage is the caster bonus, plus Values[0], plus BuffCode times SPC_BUFF_ADD
        // times AttackerSPC. For example, 10 + 50 + 2 * 0.5 * 3 gives 63.
        LDPlayerController.DamageResult DotDamageResult = kPlayerController.GetAttackDamage(LDPlayerController.ATTACK_TYPE.DOT_ATTACK, null, string.Empty
            , GiveDotDamage + kProperty.Values[0] + (kProperty.BuffCode * TableManager.GetFixCByParameter("SPC_BUFF_ADD").Value * AttackerSPC)
            , this.iAttributeIndex, AdditionalDamage, DotStackValue);

        // Damage is credited to the stored attacker group, team and buff ID, not to a live caster
        // reference.
        kPlayerController.TakeDotDamage(DotDamageResult, this.iAttackerGroupIndex, this.iAttackerTeamNumber, kProperty.BuffID);
    }


    public override void OnEnterAffector()
    {
        base.OnEnterAffector();

    }
    /// <summary>
    /// This is the overload that LDAffectorSet_DotAttack calls on add. An interval of 0 or below
    /// triggers one immediate tick.
    /// </summary>
    public override void OnEnterAffector(LDAffector_StatBuff[] arrExistAffectors)
    {
        if (string.IsNullOrEmpty(kProperty.BuffEffect) == false && kProperty.BuffEffect != "0")
        {
            kEFXObject = LDResourceManager.LoadBundlePrefabUsingPool(kProperty.BuffEffect, Variable.GetVector3(1000f, 0f, 1000f), Quaternion.Euler(Vector3.one));
            if (kEFXObject != null)
            {
                kPawn.EFXAttachToLocator(kEFXObject);
            }
        }

        if (TypeConverter.ConvertType(kProperty.Parameter) != TypeConverter.TYPE.UNDIFINED && fIntervalTime <= 0f)
        {
            DotAttack();
        }
    }


    /// <summary>
    /// Called by LDAffectorSet_DotAttack after the base finish handling. It only returns the effect
    /// object, to the pool or by destroying it.
    /// </summary>
    public override void OnFinishAffector(LDAffector_StatBuff[] arrExistAffectors)
    {
        if (kEFXObject != null)
        {
            if (Singleton<GameManager>.instance.LDPoolManager.ReturnPoolObject(kEFXObject) == false)
            {
                GameObject.Destroy(kEFXObject);
            }
            kEFXObject = null;
        }
    }
}
