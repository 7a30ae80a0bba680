using UnityEngine;

/// <summary>
/// Marks a child transform of a character as a named place for effects; the object's name is the
/// spot name.
/// </summary>
public class EFXLocator : MonoBehaviour
{
}
