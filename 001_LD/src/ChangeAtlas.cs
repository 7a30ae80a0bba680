/*
 * Holds two inspector-set lists, panels and atlases, with no behaviour.
 */
using UnityEngine;
using System.Collections.Generic;
public class ChangeAtlas : MonoBehaviour
{
    public List<GameObject> PanelList = new List<GameObject>();
    public List<UIAtlas> AtlasList = new List<UIAtlas>();
}
