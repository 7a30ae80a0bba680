using UnityEngine;
using LD;

/// <summary>
/// Reward list for one skipped battle. The GameObject name must parse as an int, because it is
/// passed to the result panel's EndDirection.
/// </summary>
public class SkipRewardScrollItem : MonoBehaviour
{
    public GameObject  titleGroup;
    public UISprite    backGround;
    public UIScrollView rewardScrollView;
    public UIGrid      rewardGrid;
    public GameObject  commonItemObj;
    public UILabel     countLabel;
    public UILabel rewardEmptyLabel;

	public void SetReward( GameReward gameReward, int panelDepth )
    {
        titleGroup.gameObject.SetActive( false );
        backGround.gameObject.SetActive( false );
        rewardScrollView.GetComponent<UIPanel>().depth = panelDepth;
        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.Skip_Count]);
        // The press, drag and scroll handlers forward input from each reward icon to this item, so
        // dragging an icon still scrolls the list.
        Util.AddChilGameReward( gameReward, rewardGrid.gameObject, commonItemObj, 0.85f, null, ObjPress, ObjDrag, ObjScroll, null, false );
        rewardScrollView.ResetPosition();
        rewardGrid.Reposition();
        // 시작 스케일 - 애니메이션용
        for( int grid_index = 0; grid_index < rewardGrid.transform.childCount; grid_index++ )
            rewardGrid.transform.GetChild( grid_index ).transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// Overload that also shows a count label, for example "3" followed by the Common_UI_1 text.
    /// </summary>
    public void SetReward( int Count, GameReward gameReward, int panelDepth )
    {
        rewardScrollView.GetComponent<UIPanel>().depth = panelDepth;
        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.Skip_Count]);

        countLabel.text = Count.ToString() + TableManager.ParseUICode( "Common_UI_1" );
        Util.AddChilGameReward( gameReward, rewardGrid.gameObject, commonItemObj, 0.85f, null, ObjPress, ObjDrag, ObjScroll );
        rewardScrollView.ResetPosition();
        rewardGrid.Reposition();
        // 시작 스케일 - 애니메이션용
        for( int grid_index = 0; grid_index < rewardGrid.transform.childCount; grid_index++ )
        rewardGrid.transform.GetChild( grid_index ).transform.localScale = Vector3.zero;
    }

    public void StartDirection()
    {
        rewardEmptyLabel.text = string.Empty;
        // With no rewards no tween will ever finish, so EndDirection is reported to the result
        // panel right away and the empty-reward text is shown instead.
        if( rewardGrid.transform.childCount == 0 )
        {
            GameObject skipResultObj = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.SKIP_RESULT_PANEL);
            SkipResultPanel skipResult = skipResultObj != null ? skipResultObj.GetComponent<SkipResultPanel>() : null;
            if( skipResult != null )
                skipResult.EndDirection(int.Parse(name) );
            rewardEmptyLabel.text = TableManager.ParseUICode( "Result_No_Reward" );
            return;
        }

        for( int grid_index = 0; grid_index < rewardGrid.transform.childCount; grid_index++ )
        {
            // Colliders are turned off during the pop-in animation and are not turned back on in
            // this class.
            rewardGrid.GetChild( grid_index ).GetComponent<BoxCollider>().enabled = false;

            TweenScale tween_scale = TweenScale.Begin( rewardGrid.GetChild( grid_index ).gameObject, 0.3f, Variable.GetVector3(0.85f, 0.85f, 0.85f)  );
            // The delays stagger the icons by 0.1 s each. With 4 icons the last one starts at 0.3
            // s and finishes at 0.6 s.
            tween_scale.delay = 0.1f * grid_index;
            tween_scale.from = Vector3.one * 2.0f;

            // Only the last tween signals the end, because its delay is the largest and it
            // finishes last. Both the multi-result and single-result panels are notified,
            // whichever is open.
            if( grid_index == rewardGrid.transform.childCount - 1 )
            {
                tween_scale.onFinished.Add( new EventDelegate( () =>
                {
                    GameObject skip_result_1 = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.SKIP_RESULT_PANEL);
                    if( skip_result_1 != null )
                        skip_result_1.GetComponent<SkipResultPanel>().EndDirection(int.Parse(name) );
                    GameObject skip_result_2 = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.SKIP_RESULT_ONE_PANEL);
                    if( skip_result_2 != null )
                        skip_result_2.GetComponent<SkipResultOnePanel>().EndDirection(int.Parse(name) );
                    NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.Skip_Reward_Item]);
                }));
            }
            else
            {
                tween_scale.onFinished.Add( new EventDelegate( () => { NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.Skip_Reward_Item]); } ) );
            }
        }
    }

    void ObjPress(GameObject GO, bool pressed) { gameObject.SendMessage("OnPress",  pressed,   SendMessageOptions.DontRequireReceiver); }
    void ObjDrag(GameObject GO, Vector2 delta) { gameObject.SendMessage("OnDrag",   delta,     SendMessageOptions.DontRequireReceiver); }
    void ObjScroll(GameObject GO, float delta) { gameObject.SendMessage("OnScroll", delta,     SendMessageOptions.DontRequireReceiver); }

	public void Hide()
	{
	}

}
