/*
 * Holds named time layers per layer type and advances them all from one Update call, giving each
 * either Unity's scaled frame delta or the real time passed since the previous Update or Reset.
 * CreateScaleLayer and CreateTimer add layers and refuse a name already used within the same type.
 * Layers leave through RemoveModulateLayer, the group removal, Clear, or inside Update once they
 * set bTryToRemove. Timer groups are only a naming rule (a group key, an underscore and a number),
 * which CreateTimerToGroup assigns and RemoveTimersFromGroup matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TimeModulator
{
    #region inner data
    public enum LayerType
    {
        Layer_Scale = 0,
        Layer_Timer = 1,
    }

    /// <summary>
    /// Starts at 0, so an Update with no Reset before it measures all real time since startup.
    /// </summary>
    private float fLatestTime = 0f;

    /// <summary>
    /// Keyed by type, then by name, so one name may exist once as a scale layer and once as a
    /// timer.
    /// </summary>
    private MultiKeyDictionary<LayerType, string, ModulateLayer> dicModulateLayers = new MultiKeyDictionary<LayerType, string, ModulateLayer>();    // 교정 레이어들..
    #endregion

    public TimeModulator()
    {
    }

    #region layer container methods
    public ModulateLayer GetModulateLayer(LayerType enLayerType, string strLayerName)
    {
        ModulateLayer kModulateLayer = null;
        if (dicModulateLayers.TryGetValue(enLayerType, strLayerName, out kModulateLayer) == false)
            return null;

        return kModulateLayer;
    }

    // enLayerType : LayerType.Layer_Scale..
    // ex
    // var kModulateLayers = kTimeModulator.GetModulateLayersToArray(TimeModulator.LayerType.Layer_Scale);
    public ModulateLayer[] GetModulateLayersToArray(LayerType enLayerType)
    {
        Dictionary<string, ModulateLayer> kCurModulateDictionary = null;
        // Returns null, not an empty array, when the type has no entry; otherwise a fresh array of
        // that type's layers.
        if (dicModulateLayers.TryGetValue(enLayerType, out kCurModulateDictionary) == false)
            return null;

        return kCurModulateDictionary.Values.ToList().ToArray();
    }

    // enLayerType : LayerType.Layer_Scale..
    // ex
    // var kModulateLayers = kTimeModulator.GetModulateLayerKeysToArray(TimeModulator.LayerType.Layer_Scale);
    public string[] GetModulateLayerKeysToArray(LayerType enLayerType)
    {
        return dicModulateLayers.GetMinorKeysByMajorKey(enLayerType);
    }

    public void RemoveModulateLayer(LayerType enLayerType, string strLayerName)
    {
        ModulateLayer kModulateLayer = null;
        if (dicModulateLayers.TryGetValue(enLayerType, strLayerName, out kModulateLayer) == false)
            return;

        // The layer's own Clear runs before it is removed; the modulator's Clear method skips this
        // step.
        kModulateLayer.Clear();

        dicModulateLayers.Remove(enLayerType, strLayerName);
    }
    #endregion

    #region create method
    public ScaleLayer CreateScaleLayer(string strLayerName, float fScale = 1.0f, float fWarmupElapsed = 0.0f, bool bAffectUnityScale = false)
    {
        if (string.IsNullOrEmpty(strLayerName))
            return null;

        if (null != GetModulateLayer(LayerType.Layer_Scale, strLayerName))
            return null;

        // A negative scale or warm-up is clamped to zero, e.g. -0.5 becomes 0.
        ScaleLayer kScaleLayer = new ScaleLayer(strLayerName, Mathf.Max(0.0f, fScale), Mathf.Max(0.0f, fWarmupElapsed), bAffectUnityScale);
        if (null == kScaleLayer)
            return null;

        dicModulateLayers.Add(LayerType.Layer_Scale, strLayerName, kScaleLayer);

        return kScaleLayer;
    }

    /// <summary>
    /// T must have a parameterless constructor and be TimerLayer or derive from it; otherwise the
    /// as-cast gives null, which logs and returns null. A null callback or a key already in use
    /// also returns null.
    /// </summary>
    public TimerLayer CreateTimer<T>(Action<string> _kNotifyFunc, string _strTimerKey, float _fInterval, bool _bRepeat = false, bool _bAffectedUnityTimeScale = false) where T : new()
    {
        if (null == _kNotifyFunc)
            return null;

        if (null != GetModulateLayer(LayerType.Layer_Timer, _strTimerKey))
            return null;

        var kTimerLayer = new T() as TimerLayer;
        if (null == kTimerLayer)
        {
            Debug.Log("SetTimer::kTimerLayer Allocation Failed..");
            return null;
        }

        kTimerLayer.strLayerName = _strTimerKey;
        kTimerLayer.fInterval = _fInterval;
        kTimerLayer.bRepeat = _bRepeat;
        kTimerLayer.bAffectedUnityTimeScale = _bAffectedUnityTimeScale;
        kTimerLayer.kNotifyFunc = _kNotifyFunc;

        dicModulateLayers.Add(LayerType.Layer_Timer, _strTimerKey, kTimerLayer);

        return kTimerLayer;
    }

    public TimerLayer CreateTimer(Action<string> _kNotifyFunc, string _strTimerKey, float _fInterval, bool _bRepeat = false, bool _bAffectedUnityTimeScale = false)
    {
        return CreateTimer<TimerLayer>(_kNotifyFunc, _strTimerKey, _fInterval, _bRepeat, _bAffectedUnityTimeScale);
    }
    #endregion

    public void Reset()
    {
        fLatestTime = Time.realtimeSinceStartup;
    }

    public void Clear()
    {
        dicModulateLayers.Clear();
    }

    public void Update()
    {
        float fCurTime = Time.realtimeSinceStartup;
        // Real seconds since the last Update or Reset, e.g. 10.00 to 10.02 gives 0.02 even at
        // Time.timeScale 0. Layers are walked over a copied list, so removing entries inside the
        // loop does not disturb the walk.
        float fDeltaRealTimeSinceStartup = fCurTime - fLatestTime;

        // LayerList Update
        foreach (var eachLayer in dicModulateLayers.Values.ToList())
        {
            if (null == eachLayer)
                continue;

            // A flagged layer is cleared and dropped, and gets no update this frame.
            if (eachLayer.bTryToRemove)
            {
                eachLayer.Clear();

                dicModulateLayers.Remove(eachLayer.enLayerType, eachLayer.strLayerName);

                continue;
            }

            // Time.deltaTime follows Time.timeScale; the real-time delta does not.
            eachLayer.Update(eachLayer.bAffectedUnityTimeScale ? Time.deltaTime : fDeltaRealTimeSinceStartup);
        }

        fLatestTime = fCurTime;
    }

    public TimerLayer CreateTimerToGroup(Action<string> _kNotifyFunc, string _strTimerGroupKey, float _fInterval, bool _bRepeat = false, bool _bAffectedUnityTimeScale = false)
    {
        List<string> kTimerGroupKeyList = null;

        var kTimerLayerKeys = GetModulateLayerKeysToArray(LayerType.Layer_Timer);
        if (null != kTimerLayerKeys && kTimerLayerKeys.Length > 0)
        {
            // Contains finds the group key plus underscore anywhere in a key, not only at its
            // start.
            kTimerGroupKeyList = new List<string>(kTimerLayerKeys).FindAll(delegate (string x) 
            { 
                return x.Contains(_strTimerGroupKey + "_"); 
            });
        }

        // The next number is the largest integer suffix plus one: A_0 and A_3 give A_4. No
        // matching key gives A_0, and matches with only non-numeric suffixes such as A_x give A_1.
        int iCount = 0;
        if (null != kTimerGroupKeyList && kTimerGroupKeyList.Count > 0)
        {
            var kTimerGroupKeyArray = kTimerGroupKeyList.ToArray();
            foreach (var each in kTimerGroupKeyArray)
            {
                var kStrings = each.Split(new char[] { '_' });
                if (null == kStrings || kStrings.Length <= 1)
                    continue;

                // Keys whose text after the last underscore is not an integer are skipped.
                int iValue;
                if (!int.TryParse(kStrings[kStrings.Length - 1], out iValue))
                    continue;
                if (iCount < iValue)
                    iCount = iValue;
            }

            // Max +1
            ++iCount;
        }

        return CreateTimer(_kNotifyFunc, string.Format("{0}_{1}", _strTimerGroupKey, iCount.ToString()), _fInterval, _bRepeat, _bAffectedUnityTimeScale);
    }

    public void RemoveTimersFromGroup(string _strTimerGroupKey)
    {
        List<string> kTimerGroupKeyList = null;

        string[] kTimerLayerKeys = GetModulateLayerKeysToArray(LayerType.Layer_Timer);
        if (null != kTimerLayerKeys && kTimerLayerKeys.Length > 0)
        {
            // Uses the same Contains match as CreateTimerToGroup; each match is cleared through
            // RemoveModulateLayer.
            kTimerGroupKeyList = new List<string>(kTimerLayerKeys).FindAll(delegate (string x)
            {
                return x.Contains(_strTimerGroupKey + "_");
            });

            if (null != kTimerGroupKeyList && kTimerGroupKeyList.Count > 0)
            {
                foreach (var eachTimerGroupKey in kTimerGroupKeyList)
                {
                    RemoveModulateLayer(LayerType.Layer_Timer, eachTimerGroupKey);
                }
            }
        }
    }
}
