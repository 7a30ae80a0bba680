/*
 * Holds one spirit's table data, filled from the spirit row for an ID and from the level row for
 * its exp group and a level. The parameterless constructor leaves every field at its default.
 */
using UnityEngine;

public class SpiritProperty
{
}
public class LDSpiritProperty : SpiritProperty
{
    public long Spirit_ID;
    public string Name;
    public int Useable;
    public int Grade;
    public string Outline;
    public string Thumbnail;
    public string Description;
    public string Ability_Simple_Desc;
    public long Skill_Aura_ID;
    public int ExpGroup;
    public int Spirit_level;
    public int Need_Exp;
    public int Accum_Need_Exp;
    public int Give_Exp;
    public int Aura_Level;

	public LDSpiritProperty()
	{

	}

    public LDSpiritProperty(long SpiritID, int Level)
    {
        // If the spirit row is missing, an error is logged and every field stays default. If only
        // the level row is missing, the identity fields are set but the level fields stay zero.
        RowDataContainer.Spirit.DataSegment Spirit = TableManager.GetSpiritByIndex(SpiritID);
        if (Spirit == null)
        {
            Debug.LogError("Can't Find SpiritID : " + SpiritID);
            return;
        }

        // Outline and Ability_Simple_Desc are not filled here and keep their defaults.
        Spirit_ID = Spirit.Spirit_ID;
        Name = Spirit.Name;
        Useable = Spirit.Useable;
        Grade = Spirit.Grade;
        Thumbnail = Spirit.Thumbnail;
        Description = Spirit.Description;
        Skill_Aura_ID = Spirit.Skill_Aura_ID;
        ExpGroup = Spirit.ExpGroup;

        RowDataContainer.Spirit_Level.DataSegment SpiritLevel = TableManager.GetSpiritLevelByExpGroup(Spirit.ExpGroup, Level);
        if (SpiritLevel == null)
        {
            Debug.LogError("Can't Find SpiritLevel - spiritid : " + SpiritID + " level : " + Level);
            return;
        }

        Spirit_level = SpiritLevel.Spirit_level;
        Need_Exp = SpiritLevel.Need_Exp;
        Accum_Need_Exp = SpiritLevel.Accum_Need_Exp;
        Give_Exp = SpiritLevel.Give_Exp;
        Aura_Level = SpiritLevel.Aura_Level;
    }
}
