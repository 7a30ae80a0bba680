using UnityEngine;

/// <summary>
/// Carries data for a UI object (the row or item it shows) and a set of objects that belong to
/// it, for click handlers to read back.
/// </summary>
public class ExtraObjectScript : MonoBehaviour
{
	public object		data;
	public GameObject[]	gameObjectArray = new GameObject[0];
}
