/*
 * Shows a row of star children. SetGrade turns on the first count children and repositions the
 * grid, Init turns them all off, and SetRewardGrade writes a single number or a min~max range.
 */
using UnityEngine;

public class GradeGroup : MonoBehaviour
{
    public UILabel rewardLabel;

    public UIGrid grid;

    public void SetGrade( int count )
    {
        for( int i = 0 ; i < gameObject.transform.childCount ; ++i )
        {
            gameObject.transform.GetChild( i ).gameObject.SetActive( false );
        }

        // If count exceeds the number of children, all stay hidden rather than showing a partial
        // row. For example, count 4 with three children shows none.
        if( gameObject.transform.childCount >= count )
        {
            for( int i = 0; i < count; ++i )
            {
                gameObject.transform.GetChild( i ).gameObject.SetActive( true );
            }
        }

        grid.Reposition();

    }

    public void Init()
    {
        for( int i = 0 ; i < gameObject.transform.childCount ; ++i )
        {
            gameObject.transform.GetChild( i ).gameObject.SetActive( false );
        }
    }

    public void SetRewardGrade( int min, int max)
    {
        // min 3 and max 3 give "3"; min 1 and max 5 give "1~5".
        if( min == max )
            rewardLabel.text = min.ToString();
        else
            rewardLabel.text = min.ToString() + "~" + max.ToString();
    }
}
