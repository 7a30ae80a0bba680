/*
 * Lays out the active children of this object in a line. SetDeployObject collects its targets
 * through FindActiveGameObject according to sortTarget. For each target, GetPositionValue computes
 * an offset from its index, its own size and pivotType, and the offset is written into one local
 * axis while the other two coordinates are kept. Vertical writes x from widths, and Horizontal
 * writes y from heights.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeployObject : MonoBehaviour {

    public enum DeployType {
        Vertical,       // 수직
        Horizontal,     // 수평
    }

    public enum PivotType {
        Center,         // 중앙
        Ascending,      // 오름차순
        Descending,     // 내림차순
    }

    public enum SortTarget {
        SPRITE,         // UISprite
        SPRITE_NAME,    // Sprite 이름
        GROUP_SIZE_HELPER,
    }

    public DeployType    deployType         = DeployType.Vertical;
    public PivotType     pivotType          = PivotType.Center;
    public SortTarget    sortTarget         = SortTarget.SPRITE;
    public string        findSpritGameObjectName;
    public string        findComponentName;

    /// <summary>
    /// Extra gap added to every nonzero offset, pushing items away from the origin. An item at
    /// offset 0 is not moved by it.
    /// </summary>
    public float         plusRevisionInterval = 10.0f;

	public void SetDeployObject ( ) {
        // Only children that are themselves active are included, so hidden entries leave no gap.
        List<GameObject> objectList = FindActiveGameObject();

        switch (deployType) {
            case DeployType.Vertical:
                switch (sortTarget) {
                    case SortTarget.SPRITE:
                    case SortTarget.SPRITE_NAME:
                        for (int idx = 0; idx < objectList.Count; idx++) {
                            Transform t = objectList[idx].transform;
                            // Targets without a UISprite keep their position but still count
                            // toward the index and the total, so they hold a slot in the layout.
                            if (t != null && t.GetComponent<UISprite>() != null) {
                                float value = GetPositionValue(idx, t.GetComponent<UISprite>().width, plusRevisionInterval, pivotType, objectList.Count);
                                objectList[idx].transform.localPosition = Variable.GetVector3(value, objectList[idx].transform.localPosition.y, objectList[idx].transform.localPosition.z);
                            }
                        }
                        break;
                    case SortTarget.GROUP_SIZE_HELPER:
                        for (int idx = 0; idx < objectList.Count; idx++) {
                            // In this mode every collected child carries a GroupSizeHelper, so
                            // Size is read without a null check. Its float size is truncated to
                            // int.
                            Vector2 size = objectList[idx].GetComponent<GroupSizeHelper>().Size;
                            float value = GetPositionValue(idx, (int)size.x, plusRevisionInterval, pivotType, objectList.Count);
                            objectList[idx].transform.localPosition = Variable.GetVector3(value, objectList[idx].transform.localPosition.y, objectList[idx].transform.localPosition.z);
                        }
                        break;
                }
                break;
            case DeployType.Horizontal:
                switch (sortTarget) {
                    case SortTarget.SPRITE:
                    case SortTarget.SPRITE_NAME:
                        for (int idx = 0; idx < objectList.Count; idx++) {
                            Transform t = objectList[idx].transform;
                            if (t != null && t.GetComponent<UISprite>() != null) {
                                float value = GetPositionValue(idx, t.GetComponent<UISprite>().height, plusRevisionInterval, pivotType, objectList.Count);
                                objectList[idx].transform.localPosition = Variable.GetVector3(objectList[idx].transform.localPosition.x, value, objectList[idx].transform.localPosition.z);
                            }
                        }
                        break;
                    case SortTarget.GROUP_SIZE_HELPER:
                        for (int idx = 0; idx < objectList.Count; idx++) {
                            Vector2 size = objectList[idx].GetComponent<GroupSizeHelper>().Size;
                            float value = GetPositionValue(idx, (int)size.y, plusRevisionInterval, pivotType, objectList.Count);
                            objectList[idx].transform.localPosition = Variable.GetVector3(objectList[idx].transform.localPosition.x, value, objectList[idx].transform.localPosition.z);
                        }
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// The order of the result follows child order in the hierarchy, and that order fixes each
    /// item's index in the layout.
    /// </summary>
    List<GameObject> FindActiveGameObject ( ) {
        List<GameObject> objectList = new List<GameObject>();
        switch (sortTarget) {
            case SortTarget.SPRITE:
            case SortTarget.SPRITE_NAME:
                if (findSpritGameObjectName != string.Empty) {
                    for (int i = 0; i < gameObject.transform.childCount; i++) {
                        // With a name set, the target is the named child found under each active
                        // direct child. The activeSelf check is made on the direct child, not on
                        // the named child.
                        if (gameObject.transform.GetChild(i).FindChild(findSpritGameObjectName) != null && gameObject.transform.GetChild(i).gameObject.activeSelf) {
                            objectList.Add(gameObject.transform.GetChild(i).FindChild(findSpritGameObjectName).gameObject);
                        }
                    }
                } else {
                    for (int i = 0; i < gameObject.transform.childCount; i++) {              
                        if (gameObject.transform.GetChild(i).GetComponent<UISprite>() != null && gameObject.transform.GetChild(i).gameObject.activeSelf) {
                            objectList.Add(gameObject.transform.GetChild(i).FindChild(findSpritGameObjectName).gameObject);
                        }
                    }    
                }
                break;
            case SortTarget.GROUP_SIZE_HELPER:
                for(int i = 0; i < gameObject.transform.childCount; i++ ) {
                    // GROUP_SIZE_HELPER mode takes the direct children themselves.
                    if (gameObject.transform.GetChild(i).GetComponent<GroupSizeHelper>() != null && gameObject.transform.GetChild(i).gameObject.activeSelf) {
                        objectList.Add(gameObject.transform.GetChild(i).gameObject);
                    }
                }
                break;            
        }

        return objectList;
    }

    /// <summary>
    /// Each item uses its own size, so spacing is even only when the sizes match. size/2 is integer
    /// division, so a size of 101 counts as 50 per half.
    /// </summary>
    float GetPositionValue (int currentIndex, int size, float revisionInterval, PivotType pivot = PivotType.Center, int menberTotalCount = 1) {
        float value = 0;

        switch (pivot) {
            case PivotType.Center:
                // Center spreads items symmetrically about 0. With 3 items of size 100 the raw
                // offsets are -100, 0, 100, and the revision makes them -110, 0, 110. With 2 items
                // they are -50, 50, which become -60, 60.
                value = (2 * (currentIndex + 1) - 1 - menberTotalCount) * (size / 2);
                break;
            case PivotType.Ascending:
                // Ascending places item i at i times size, so size 100 gives 0, 100, 200, which
                // become 0, 110, 210 after the revision. Descending mirrors this below 0.
                value = currentIndex * size;
                break;
            case PivotType.Descending:
                value = -(currentIndex * size);
                break;
        }

        // 보정값 추가
        if (value < 0.0f)
            value -= revisionInterval;
        else if (value > 0.0f)
            value += revisionInterval;

        return value;
    }

    void Destroy ( ) {

    }
}
