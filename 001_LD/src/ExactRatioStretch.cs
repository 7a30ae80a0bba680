/*
 * Keeps a UIWidget at the aspect ratio of a fixed design size, manualWidth by manualHeight, and
 * moves a set of transforms to match. Start waits for the end of the first frame, records the
 * tracked transforms' local positions, then applies the fit; later calls to
 * UpdateExactRatioStretch redo it. Positions are always recomputed from the recorded originals, so
 * repeated calls don't compound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ExactRatioStretch : MonoBehaviour
{
    UIWidget CachedWidget;

    int beforeWidth;
    int beforeHeight;

    /// <summary>
    /// Design size; 1280 by 800 gives a ratio of 1.6.
    /// </summary>
    public int manualWidth = 1280;
    public int manualHeight = 800;

    public List<Transform> fixingUITrsList = new List<Transform>();
    /// <summary>
    /// Local positions are captured once, index for index with fixingUITrsList, so that list must
    /// not grow after capture.
    /// </summary>
    List<Vector3> fixingUIOriginPosList = new List<Vector3>();
    
    Vector2 beforeBgSize = new Vector2();

    void Start()
    {
        CachedWidget = GetComponent<UIWidget>();

        // Starting at the design size makes the first fit skip the widget change on a screen of
        // exactly that size.
        beforeWidth = manualWidth;
        beforeHeight = manualHeight;

        StartCoroutine(EndStartFrameInitExactRatioStretch());
    }

    IEnumerator EndStartFrameInitExactRatioStretch()
    {
        // Waiting for the end of the first frame means the widget's size and the child positions
        // are read after that frame has run.
        yield return new WaitForEndOfFrame();

        InitExactRatioStretch();
    }

    void InitExactRatioStretch()
    {
        beforeBgSize.x = CachedWidget.localSize.x;
        beforeBgSize.y = CachedWidget.localSize.y;

        for (int i = 0; i < fixingUITrsList.Count; i++)
            fixingUIOriginPosList.Add(Variable.GetVector3(fixingUITrsList[i].localPosition.x, fixingUITrsList[i].localPosition.y, fixingUITrsList[i].localPosition.z));

        UpdateExactRatioStretch();
    }    

    void SetExactRatioStretch()
    {
        // Returns when the screen size hasn't changed since the last fit; UpdateExactRatioStretch
        // still repositions the tracked transforms afterwards.
        if (beforeWidth == Screen.width && beforeHeight == Screen.height)
            return;

        float _uiRatio = (float)manualWidth / (float)manualHeight;
        float _screenRatio = (float)Screen.width / (float)Screen.height;

        // Example: 1024x768 gives 1.33, below 1.6, so the widget's width follows its height;
        // 1920x1080 gives 1.78, so its height follows its width. Either way the widget keeps the
        // design ratio 1.6.
        if (_uiRatio > _screenRatio)
        {
            CachedWidget.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
            CachedWidget.aspectRatio = _uiRatio;
        }
        else
        {
            CachedWidget.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
            CachedWidget.aspectRatio = _uiRatio;
        }

        CachedWidget.UpdateAnchors();
        // The anchors and the widget are updated at once, so localSize is current when
        // SetFixingUITrsList reads it.
        CachedWidget.Update();

        beforeWidth = Screen.width;
        beforeHeight = Screen.height;

        SetFixingUITrsList();
    }

    void SetFixingUITrsList()
    {
        float _uiRatio = (float)manualWidth / (float)manualHeight;
        float _screenRatio = (float)Screen.width / (float)Screen.height;

        // For 1024x768 this is 1.6 / 1.33 = 1.2, so an origin of (100, 50) moves to (120, 60); z
        // is kept.
        float _scaleRatio = (_uiRatio / _screenRatio);

        if (_uiRatio >= _screenRatio)
        {
            for (int i = 0; i < fixingUITrsList.Count; i++)
                fixingUITrsList[i].localPosition = Variable.GetVector3(fixingUIOriginPosList[i].x * _scaleRatio, fixingUIOriginPosList[i].y * _scaleRatio, fixingUIOriginPosList[i].z);
        }
        else
        {
            // On a wider screen each axis is scaled by the widget's size over the design size.
            // Pivots other than Center, Left, Right and Bottom leave the transforms where they
            // are.
            if (CachedWidget.pivot == UIWidget.Pivot.Center || CachedWidget.pivot == UIWidget.Pivot.Left || CachedWidget.pivot == UIWidget.Pivot.Right)
            {
                float _uiWidth = manualWidth;
                float _bgWidth = CachedWidget.localSize.x;

                float _uiHeight = manualHeight;
                float _bgHeight = CachedWidget.localSize.y;

                for (int i = 0; i < fixingUITrsList.Count; i++)
                    fixingUITrsList[i].localPosition = Variable.GetVector3(fixingUIOriginPosList[i].x * _bgWidth / _uiWidth, fixingUIOriginPosList[i].y * _bgHeight / _uiHeight, fixingUIOriginPosList[i].z);
            }
            else if (CachedWidget.pivot == UIWidget.Pivot.Bottom)
            {
                float _uiWidth = manualWidth;
                float _bgWidth = CachedWidget.localSize.x;

                float _uiHeight = manualHeight;
                float _bgHeight = CachedWidget.localSize.y;

                // With a bottom pivot, half the height shortfall is subtracted: a widget 700 tall
                // against 800 gives 100, so y moves down by 50.
                float _remainBackY = (_uiHeight - _bgHeight);

                for (int i = 0; i < fixingUITrsList.Count; i++)
                    fixingUITrsList[i].localPosition = Variable.GetVector3(fixingUIOriginPosList[i].x * _bgWidth / _uiWidth, (fixingUIOriginPosList[i].y * _bgHeight / _uiHeight) - (_remainBackY / 2f), fixingUIOriginPosList[i].z);
            }

            beforeBgSize.x = CachedWidget.localSize.x;
            beforeBgSize.y = CachedWidget.localSize.y;
        }
    }

    public void UpdateExactRatioStretch()
    {
        // SetFixingUITrsList runs here even when SetExactRatioStretch returned early.
        SetExactRatioStretch();
        SetFixingUITrsList();
    }
}
