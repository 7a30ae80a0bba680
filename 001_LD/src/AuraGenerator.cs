/*
 * Builds an aura from its index and level, choosing the subclass by the property's Condition_Type.
 * The new aura is then registered with the target's affector controller.
 */
using UnityEngine;

public class AuraGenerator 
{
	public static LDAffector_Aura GenerateAura(long AuraIndex, int AuraLevel, LDPlayerController TargetPlayerController)
	{
		LDAuraSkillProperty targetProperty = new LDAuraSkillProperty(AuraIndex, AuraLevel);

		LDAffector_Aura newAura = null;

		switch (targetProperty.Condition_Type)
		{
			case "AURA_PASSIVE":
				newAura = new AURA_PASSIVE();
				break;

			case "AURA_DAMAGE":
				newAura = new AURA_DAMAGE();
				break;

			case "AURA_SKILL_USE":
				newAura = new AURA_SKILL_USE();
				break;

			case "AURA_DEAD":
				newAura = new AURA_DEAD();
				break;

			case "AURA_LINK_END":
				newAura = new AURA_LINK_END();
				break;

			case "AURA_AVD":
				newAura = new AURA_AVD();
				break;

			case "AURA_HP_RATE":
				newAura = new AURA_HP_RATE();
				break;

			case "AURA_KILL":
				newAura = new AURA_KILL();
				break;

			case "AURA_TAKEDAMAGE":
				newAura = new AURA_TAKEDAMAGE();
				break;

			case "AURA_LINK_START":
				newAura = new AURA_LINK_START();
				break;

			case "AURA_BUFF_AFTER":
				newAura = new AURA_BUFF_AFTER();
				break;

			default:
				// Condition types that are not listed get the base LDAffector_Aura.
				newAura = new LDAffector_Aura();
				break;
		}

		if (newAura != null)
		{
			newAura.AuraProperty = targetProperty;
			newAura.Level = AuraLevel;

			// The aura receives its property and level before AddAffector, and the same object is
			// returned to the caller.
			TargetPlayerController.affectorController.AddAffector(newAura as Affector);
		}

		return newAura;
	}


}
