/*
 * Acts as a transit state: on entry it forces a garbage collection and unloads unused assets, then
 * loads the scene named by the first parameter, if one is given.
 */
using UnityEngine;

public class APP_STATE_EMPTY : StateBase
{
    public override void OnEnter(object[] ReserveParameters)
    {
        base.OnEnter(ReserveParameters);

        System.GC.Collect();
        Resources.UnloadUnusedAssets();

        if (ReserveParameters.Length > 0)
        {
            string NextState = (string)ReserveParameters[0];
            Application.LoadLevel(NextState);
        }
    }
}
