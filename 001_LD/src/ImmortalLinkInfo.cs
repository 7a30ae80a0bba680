/*
 * Holds one enemy entry for a link: mob table row, gid, level and grade.
 */
using UnityEngine;

public class ImmortalLinkInfo
{
    public RowDataContainer.ImmotalTempleMob.DataSegment immortalMobData;
    public int Gid;
    public int Level;
    public int Grade;
}
