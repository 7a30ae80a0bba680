/*
 * Stores groups of Unity objects under string keys for lookup at run time. Groups are authored in
 * the serialized list, and Awake moves each keyed group into a dictionary and then empties the
 * list. GetResourceData checks the dictionary first and falls back to searching the list, which is
 * empty after Awake unless refilled. Clear empties every group and both registries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ResourceSheet : MonoBehaviour
{
    [System.Serializable]
    public class ResourceData
    {
        public bool bEditorFoldedOut;
        public string strResourceKey;
		public List<Object> ltResourceUnits = new List<Object>();
		
        public ResourceData(string _strResourceKey)
		{
            strResourceKey = _strResourceKey;
		}

        public void Initialize()
		{
		
		}

        public int GetResourceObjectCount()
        {
            return ltResourceUnits.Count;
        }

        public void AddResourceObject(Object kObject)
        {
            ltResourceUnits.Add(kObject);
        }

        /// <summary>
        /// Indices at or past the end are ignored here and in the getters below. A negative index
        /// is not checked, so the list throws.
        /// </summary>
        public void RemoveResourceObject(int iDataIndex) {
            if (ltResourceUnits.Count <= iDataIndex) {
                return;
            }

            ltResourceUnits.RemoveAt(iDataIndex);
        }

        public Object GetResourceObject(int iDataIndex) {
            if (ltResourceUnits.Count <= iDataIndex)
                return null;

            return ltResourceUnits[iDataIndex];
        }

        public Object[] GetResourceObjectsToArray()
        {
            return ltResourceUnits.ToArray();
        }

        public T GetResourceObjectByType<T>(int iDataIndex) {
            if (ltResourceUnits.Count <= iDataIndex)
                return default(T);

            // Casting through object means a T that does not match the stored object throws
            // InvalidCastException instead of returning default.
            return (T)((object)ltResourceUnits[iDataIndex]);
        }

        public T[] GetResourceObjectsByTypeToArray<T>()
        {
            List<T> ltTempResourceUnits = new List<T>();

            var ltResultArray = ltResourceUnits.ToArray();

            foreach (var kResultUnit in ltResultArray)
            {
                ltTempResourceUnits.Add( (T)((object)kResultUnit) );
            }

            return ltTempResourceUnits.ToArray();
        }

        public virtual void Clear() {
            ltResourceUnits.Clear();
        }
    }

    Dictionary<string, ResourceData> dicResourceDataRegistry = new  Dictionary<string, ResourceData>();
    public List<ResourceData> ltResourceDataRegistry = new List<ResourceData>();

	public void Awake()
	{
        foreach (ResourceData kSourceData in ltResourceDataRegistry.ToArray())
		{
            // Entries that are null or have no key are skipped. Since AddResourceData keeps the
            // first entry for a key, later duplicates are skipped too.
            if (null == kSourceData || string.IsNullOrEmpty(kSourceData.strResourceKey)) {
                continue;
            }
            AddResourceData(kSourceData.strResourceKey, kSourceData);

        }

        ltResourceDataRegistry.Clear();
	}
	
	public void AddResourceData(string strResourceKey, ResourceData kResourceData)
	{
        ResourceData kRefrenceResourceData = null;

        // If the key already exists, the existing data stays and the new data is neither
        // initialized nor stored.
        if (!dicResourceDataRegistry.TryGetValue(strResourceKey, out kRefrenceResourceData)) {
            kResourceData.Initialize();

            dicResourceDataRegistry.Add(strResourceKey, kResourceData);
        }
	}
	
	public ResourceData GetResourceData(string strResourceKey)
	{
        ResourceData accessData = null;

        if (!dicResourceDataRegistry.TryGetValue(strResourceKey, out accessData))
		{
            return ltResourceDataRegistry.Find(x => { return x.strResourceKey == strResourceKey; });
        }

        return accessData;
	}

    public ResourceData[] GetResourceDatasToArray()
    {
        return dicResourceDataRegistry.Values.ToList<ResourceData>().ToArray();
    }

    public int GetResourceDataCount()
    {
        return dicResourceDataRegistry.Count;
    }

    public void Clear()
    {
        System.Collections.IDictionaryEnumerator Enumerator = dicResourceDataRegistry.GetEnumerator();

        while (Enumerator.MoveNext())
        {
            // Each group's own list is emptied before the registries are cleared, so any
            // ResourceData still referenced elsewhere is left with no objects.
            ResourceData kResourceData = Enumerator.Value as ResourceData;

            if (kResourceData == null)
                continue;

            kResourceData.Clear();
        }

        dicResourceDataRegistry.Clear();
        ltResourceDataRegistry.Clear();
    }
}
