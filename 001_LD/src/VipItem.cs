/*
 * Shows a VIP grade's icon and displayed grade number from the VIP table, and can replay every
 * tweener on the object.
 */
using UnityEngine;

public class VipItem : MonoBehaviour
{
    public UISprite Icon;
    public UILabel Label;

    public void Set( int vipGrade, bool isAni = false )
    {
        RowDataContainer.VIP.DataSegment data = TableManager.GetVIPByGrade( vipGrade );

        Singleton<GameManager>.instance.UIManager.SetIcon( Icon , data.Grade_Icon );
        Label.text = data.View_Grade.ToString();

        if( isAni == true )
        {
            // Each UITweener is rewound before playing forward, so the animation restarts even if
            // it already ran.
            UITweener[] tweenArr = this.gameObject.GetComponents<UITweener>();
            foreach( UITweener t in tweenArr )
            {
                t.ResetToBeginning();
                t.PlayForward();
            }
        }
    }
}
