/*
 * Holds one guide step's table row together with the guide items attached to it; the list starts
 * empty, and the optional array is appended when given.
 */
using UnityEngine;
using System.Collections.Generic;

// 튜토리얼 아이템의 정보
public class TutorialItem
{
    public RowDataContainer.GuideStep.DataSegment guideData;
    public List<GuideItem> guideList = new List<GuideItem>();

    public TutorialItem()
    {
    }

    public TutorialItem(RowDataContainer.GuideStep.DataSegment newGuideData, GuideItem[] newGuideArray = null)
    {
        guideData = newGuideData;

        if (newGuideArray != null)
        {
            guideList.AddRange(newGuideArray);
        }
    }
}
