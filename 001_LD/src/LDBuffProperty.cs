/*
 * Holds one buff's data for a given ID and level, built from two table rows returned by
 * TableManager.GetBuff. Values and Duration are interpolated linearly between the two rows by
 * level. The remaining fields are copied from the first row.
 */
using UnityEngine;
using System.Collections.Generic;

public class LDBuffProperty : BuffProperty
{
    public long BuffID;
    public int Level;
    public int BuffIFF;
    public float BuffCode;
    public string BuffName;
    public string BuffIcon;
    public string Parameter;
    public float Duration;
    public string BuffEffect;
    public List<float> Values = new List<float>();
    public int Cancelable; // 취소 가능 1 불가 0
    public int Resistable; // BUF_CC저항에 의해 저항 가능 1 불가 0 
    public float UseProbabillity; // APPLY_PROBABILITY
    public int IE_Identity; // IE_IDENTITY

    public LDBuffProperty() { }


    public LDBuffProperty(long lBuffID, int iLevel)
    {
        BuffID = lBuffID;
        Level = iLevel;

        var buff = TableManager.GetBuff(BuffID, Level);

        BuffIFF = buff[0].Buff_IFF;
        BuffCode = buff[0].Buff_Code;
        BuffName = buff[0].Buff_Name;
        BuffIcon = buff[0].Icon;
        Parameter = buff[0].Parameter;

        float lerp = 0;

        // When both rows have the same level the factor is set to 1, avoiding a division by zero.
        // Otherwise, rows at levels 1 and 5 with Level 3 give 0.5, which turns values 10 and 30
        // into 20. Mathf.Lerp clamps the factor to the range 0 to 1.
        if (buff[0].Buff_Level == buff[1].Buff_Level)
            lerp = 1;
        else
            lerp = (Level - buff[0].Buff_Level) / (float)(buff[1].Buff_Level - buff[0].Buff_Level);

        for (int i = 0;
            i < buff[0].Value.Length || i < buff[1].Value.Length;
            i++)
        {
            float temp = 0f;

            // Where only one row has an entry at this index, its value is used as is, so Values
            // ends up as long as the longer row.
            if (buff[0].Value.Length > i && buff[1].Value.Length > i)
            {
                temp = Mathf.Lerp(buff[0].Value[i], buff[1].Value[i], lerp);
            }
            else if (buff[0].Value.Length <= i && buff[1].Value.Length > i)
            {
                temp = buff[1].Value[i];
            }
            else if (buff[0].Value.Length > i && buff[1].Value.Length <= i)
            {
                temp = buff[0].Value[i];
            }

            Values.Add(temp);
        }

        Duration = Mathf.Lerp(buff[0].Duration, buff[1].Duration, lerp);
        BuffEffect = buff[0].BuffEffect;
        Cancelable = buff[0].Cancelable;
        Resistable = buff[0].Resistable;
        UseProbabillity = buff[0].UseProbability;
        IE_Identity = buff[0].IE_Identity;
    }
}
