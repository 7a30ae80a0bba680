/*
 * Fills one stage button from a stage table row: a title tinted by the color row matching
 * StageOrder, a recommended-level line, and a star grade read from the player's weekly stage
 * record. With exactly three stars, a coroutine lifts the first and third stars so the middle one
 * sits lower.
 */
using LD;
using System.Collections;
using UnityEngine;

public class WeeklyStageButton : MonoBehaviour
{
  public UISprite iconSprite;
  public UILabel titleLabel;
  public UILabel descLabel;
  public GameObject starGroup;

  public void SetStageButton(RowDataContainer.StageInfo.DataSegment stageInfoData)
  {
    RowDataContainer.ItemColor.DataSegment itemColorByid = TableManager.GetItemColorByID(stageInfoData.StageOrder);
    this.titleLabel.text = stageInfoData.StageName;
    if (itemColorByid != null)
      this.titleLabel.color = Util.GetItemColor(itemColorByid);
    this.descLabel.text = TableManager.ParseUICode("Ancient_Dungeon_UI_0", true) + " " + stageInfoData.RecommLevel.ToString();
    int weeklyStageStarCount = Singleton<GameManager>.instance.NetdataManager.GetWeeklyStageStarCount(stageInfoData.DungeonID, stageInfoData.StageID);
    this.starGroup.GetComponent<GradeGroup>().Init();
    this.starGroup.GetComponent<GradeGroup>().SetGrade(weeklyStageStarCount);
    // Only a full three-star grade gets the raised outer stars.
    if (weeklyStageStarCount != 3)
      return;
    this.StartCoroutine(this.DelayFrame());
  }

  /// <summary>
  /// Waits for the end of the frame so the grid has placed its children first, then moves children
  /// 0 and 2 up by 8; the grid needs at least three children.
  /// </summary>
  private IEnumerator DelayFrame()
  {
    yield return (object) new WaitForEndOfFrame();
    Vector3 localPosition1 = this.starGroup.GetComponent<UIGrid>().GetChildList()[0].transform.localPosition;
    this.starGroup.GetComponent<UIGrid>().GetChildList()[0].transform.localPosition = Variable.GetVector3(localPosition1.x, localPosition1.y + 8f, localPosition1.z);
    Vector3 localPosition2 = this.starGroup.GetComponent<UIGrid>().GetChildList()[2].transform.localPosition;
    this.starGroup.GetComponent<UIGrid>().GetChildList()[2].transform.localPosition = Variable.GetVector3(localPosition2.x, localPosition2.y + 8f, localPosition2.z);
  }
}
