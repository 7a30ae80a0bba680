/*
 * Orders 3D characters by GetModelSize ascending, smaller collider bounds first; equal sizes
 * compare as 0.
 */
using System.Collections.Generic;

public class CompareOf3dChar : IComparer<Common_3dCharacter>
{
    public int Compare(Common_3dCharacter com3dChar1, Common_3dCharacter com3dChar2)
    {
        if (com3dChar1.GetModelSize() > com3dChar2.GetModelSize())
            return 1;
        else if (com3dChar1.GetModelSize() < com3dChar2.GetModelSize())
            return -1;

        return 0;
    }
}
