/*
 * Tracks a list of stat buffs behind one icon, shows a count only when more than one is held, and
 * sums their remaining times.
 */
using UnityEngine;
using System.Collections.Generic;

public class IngameBuffItem : MonoBehaviour {
    public UISprite IconSprite;
    public UILabel CountLabel;

    List<LDAffector_StatBuff> buffList = new List<LDAffector_StatBuff>();
    public void AddBuff(LDAffector_StatBuff NewBuff)
    {
        buffList.Add(NewBuff);
        CountLabel.text = buffList.Count > 1 ? buffList.Count.ToString() : string.Empty;
    }

    /// <summary>
    /// Returns true while any buffs remain and false once the list is empty.
    /// </summary>
    public bool RemoveBuff(LDAffector_StatBuff NewBuff)
    {
        buffList.Remove(NewBuff);
        CountLabel.text = buffList.Count > 1 ? buffList.Count.ToString() : string.Empty;
        if( buffList.Count > 0 )
        {
            return true;
        }
        return false;
    }

    public float BuffRemainTime 
    {
        get
        {
            float tTotalTime = 0;

            for( int i = 0; i < buffList.Count; i++ )
            {
                // A remaining time of -1 or less counts as 999.9 seconds, e.g. buffs at 5 and -1
                // total 1004.9.
                if( buffList[i].fRemainTime <= -1 )
                {
                    tTotalTime += 999.9f;
                }
                else
                {
                    tTotalTime += buffList[i].fRemainTime;
                }
            }

            return tTotalTime;
        }
    }

}
