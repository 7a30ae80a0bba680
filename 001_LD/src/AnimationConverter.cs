/*
 * Component that only holds one public GameObject reference, TargetObject, and has no behavior.
 */
using UnityEngine;

public class AnimationConverter : MonoBehaviour
{
  public GameObject TargetObject;
}
