/*
 * Holds an inspector-set object list that AnimationView scans for LDPawn components.
 */
using UnityEngine;

using System.Collections.Generic;

public class AnimationViewSources : MonoBehaviour 
{
    public List<GameObject> ltViewSources = new List<GameObject>();
}
