/*
 * Draws chosen objects over the scene by moving them onto an overlay layer that a second,
 * depth-only camera renders at a higher depth. AddSubject records the original layer of each
 * affected object in a SubjectProperty, grouped by layer, before switching it to iOverlayLayer.
 * RemoveSubject and ClearMostSubjects read those records to put the layers back. LateUpdate
 * creates the overlay camera lazily and, when bUpdateFromMainCamera is set, copies the main
 * camera's field of view and pose onto it. OnDestroy destroys that camera and restores all
 * subjects, and the class runs in edit mode too.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode()]
public class FXSpotOverlayCamera : MonoBehaviour
{	

	public enum LayerSearchOption
	{
		Type_SubjectOnly,		//Subject Only
		Type_ImmediateChilds,	//Subject and immediate childs
		Type_MostLowerChilds	//Subject and most lower childs
	}

	/// <summary>
	/// Per-subject record holding the owner's own layer plus every searched object, filed under the
	/// layer it had before it was moved.
	/// </summary>
	public class SubjectProperty
	{
		public LayerSearchOption enSearchOption;
		public int iSubjectOwnerLayer;
		public GameObject kSubjectOwner;
		
		public SubjectProperty(GameObject _kSubjectOwner, int _iSubjectOwnerLayer)
		{
			kSubjectOwner = _kSubjectOwner;
			iSubjectOwnerLayer = _iSubjectOwnerLayer;
		}

		//List of Child object by walk-through
		public Dictionary<int/*SubjectLayer*/, List<GameObject> /*Subject*/ > dicChildSubjects = new Dictionary<int, List<GameObject>>();

		public void AddChildSubject(GameObject kSubject, int iSubjectLayer)
		{
			List<GameObject> kSubjects = null;
			// Objects that shared an original layer are grouped under one list.
			if(dicChildSubjects.TryGetValue(iSubjectLayer, out kSubjects) == false)
			{
				kSubjects = new List<GameObject>();
				dicChildSubjects.Add(iSubjectLayer, kSubjects);
			}
			kSubjects.Add(kSubject);
		}
		
		public int[] GetSubjectLayersToArray()
		{
			List<int> kTemps = new List<int>();
			// Keys are copied out so callers can iterate them apart from the dictionary.
			IDictionaryEnumerator Enumerator = (IDictionaryEnumerator)dicChildSubjects.GetEnumerator();
			while(Enumerator.MoveNext())	kTemps.Add( Convert.ToInt32(Enumerator.Key) );
			return kTemps.ToArray();
		}

		public GameObject[] GetSubjectsByLayerToArray(int iSubjectLayer)
		{
			List<GameObject> kResult = null;
			// Returns null, not an empty array, for a layer that was never recorded.
			if(dicChildSubjects.TryGetValue(iSubjectLayer, out kResult) == false)	return null;
			return kResult.ToArray();
		}

		public void ClearSubjects()
		{
			IDictionaryEnumerator Enumerator = (IDictionaryEnumerator)dicChildSubjects.GetEnumerator();
			while(Enumerator.MoveNext())
			{
				List<GameObject> kSubjects = Enumerator.Value as List<GameObject>;
				if(kSubjects == null || kSubjects.Count <= 0)	continue;
				kSubjects.Clear();
			}
			dicChildSubjects.Clear();
		}
	}

	public bool bUpdateFromMainCamera = false;
	protected Camera kRenderCamera = null;

	/// <summary>
	/// -1 sets every bit, so by default the camera culls nothing by layer.
	/// </summary>
	public LayerMask tSubjectLayers = -1;
	public int iOverlayDepth = 2;
	/// <summary>
	/// Layer that subjects are moved onto; the overlay camera shows them only if tSubjectLayers
	/// includes it.
	/// </summary>
	protected int iOverlayLayer = 30;
	protected Dictionary<GameObject /*Subject*/, SubjectProperty > dicSubjectLayers = new Dictionary<GameObject, SubjectProperty>();

	public virtual void LateUpdate()
	{
		if (enabled == false) 
			return;

		// Called every frame, but the camera is built only once and later calls return the
		// existing one.
		kRenderCamera = CreateOverlayCamera();

		Camera kMainCam = Camera.main;
		if(kMainCam == null || kRenderCamera == null)	
			return;

		if(bUpdateFromMainCamera)
		{
			kRenderCamera.cullingMask = tSubjectLayers.value;		//Set culling layers
			kRenderCamera.fieldOfView = kMainCam.fieldOfView;
			kRenderCamera.transform.position  = kMainCam.transform.position;
			kRenderCamera.transform.rotation = kMainCam.transform.rotation;
		}
	}

	public virtual Camera GetRenderCamera()
	{
		return kRenderCamera;
	}

	public virtual void OnDestroy()
	{
		// DestroyImmediate is used because this also runs in edit mode, where deferred Destroy is
		// not available.
		if (kRenderCamera != null) DestroyImmediate(kRenderCamera.gameObject);
		ClearMostSubjects();
	}

	public virtual void SetUpdateTransformFromMain(bool bUpdateFromMain)
	{
		bUpdateFromMainCamera = bUpdateFromMain;
	}

	public virtual Camera CreateOverlayCamera()
	{
		if (kRenderCamera == null) 
		{
			//Create Camera
			GameObject kCamObj = new GameObject("Camera_FXSpotOverlay"+GetInstanceID(), typeof(Camera));
			kRenderCamera = kCamObj.camera;
			kRenderCamera.enabled = true;
			kRenderCamera.depth = iOverlayDepth;
			// Clearing only depth keeps the main camera's image and lets overlay objects draw over
			// everything in it.
			kRenderCamera.clearFlags = CameraClearFlags.Depth;
			kRenderCamera.cullingMask = tSubjectLayers.value;		//Set culling layers
			kRenderCamera.transform.position  = transform.position;
			kRenderCamera.transform.rotation = transform.rotation;
			
			// DontSave keeps the generated camera out of saved scenes.
			kCamObj.hideFlags = HideFlags.DontSave;
		}

		return kRenderCamera;
	}

	public static GameObject[] GetSearchObjectsByOption(GameObject kSubjectOwner, LayerSearchOption enSearchOption)
	{
		List<GameObject> kTempObjects = new List<GameObject>();

		if(enSearchOption == LayerSearchOption.Type_SubjectOnly)
		{
			//SubjectOnly
			kTempObjects.Add(kSubjectOwner);
		}
		else if(enSearchOption == LayerSearchOption.Type_ImmediateChilds)
		{
			//Immediate child
			for(int i = 0; i < kSubjectOwner.transform.childCount; ++i) 
			{
				// Direct children only; the owner is not added, so with this option its own layer
				// stays unchanged.
				Transform kTr = kSubjectOwner.transform.GetChild(i);
				if(kTr == null)	continue;
				kTempObjects.Add( kTr.gameObject );
			}
		}
		else if(enSearchOption == LayerSearchOption.Type_MostLowerChilds)
		{
			//most lowers
			Transform[] kTempTrs = kSubjectOwner.GetComponentsInChildren<Transform>();
			foreach(Transform kTr in kTempTrs)
			{
				if(kTr == null)	continue;
				kTempObjects.Add( kTr.gameObject );
			}
		}

		return kTempObjects.ToArray();
	}

	public virtual void AddSubject(GameObject kSubject, LayerSearchOption enSearchOption=LayerSearchOption.Type_ImmediateChilds)
	{
		// Restores an existing registration first; otherwise the overlay layer already applied
		// would be recorded as the original.
		if(dicSubjectLayers.ContainsKey(kSubject) == true)
			RemoveSubject(kSubject, true);

		//create Subject Property
		SubjectProperty kSubjectPros = new SubjectProperty(kSubject, kSubject.layer);
		if(kSubjectPros == null)	return;

		dicSubjectLayers.Add(kSubject, kSubjectPros);

		//search layers by option
		GameObject[] kSearchObjects = GetSearchObjectsByOption(kSubject, enSearchOption);
		foreach(GameObject kSearchGobj in kSearchObjects)
		{
			if(kSearchGobj == null)	continue;

			//Set Layer
			kSubjectPros.AddChildSubject(kSearchGobj, kSearchGobj.layer);
			// The original layer is recorded before the switch so RemoveSubject can restore it.
			kSearchGobj.layer = iOverlayLayer;
		}
	}


	public virtual void RemoveSubject(GameObject kSubject, bool bRemoveInDic)
	{
		SubjectProperty SubjectPros = null;
		if(dicSubjectLayers.TryGetValue(kSubject, out SubjectPros) == false)	return;

		//Return Owner Layer
		if(kSubject != null)	kSubject.layer = SubjectPros.iSubjectOwnerLayer;

		//Return Childs Layer
		int[] LayerKeys = SubjectPros.GetSubjectLayersToArray();
		// The owner is restored first, then each searched object to the layer it was filed under;
		// with the lower-children option the owner appears again and gets the same value.
		foreach(int iSubjectLayer in LayerKeys)
		{
			GameObject[] kSubjects = SubjectPros.GetSubjectsByLayerToArray(iSubjectLayer);
			foreach(GameObject kOk in kSubjects)
			{
				if(kOk != null)		kOk.layer = iSubjectLayer;
			}
		}
		SubjectPros.ClearSubjects();

		// Loops over dicSubjectLayers pass false, because removing entries during enumeration is
		// not allowed.
		if(bRemoveInDic)		dicSubjectLayers.Remove(kSubject);
	}

	public virtual void ClearMostSubjects()
	{
		// Restores each subject without changing the dictionary mid-loop, then clears the whole
		// map once the loop ends.
		IDictionaryEnumerator Enumerator = (IDictionaryEnumerator)dicSubjectLayers.GetEnumerator();
		while(Enumerator.MoveNext())
		{
			SubjectProperty SubjectPros = Enumerator.Value as SubjectProperty;
			if(SubjectPros == null) continue;
			if(SubjectPros.kSubjectOwner== null) continue;
			RemoveSubject(SubjectPros.kSubjectOwner, false);
		}

		dicSubjectLayers.Clear();
	}
}
