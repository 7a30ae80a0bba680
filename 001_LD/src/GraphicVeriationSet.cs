using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on a character's renderer with the materials to use at each graphic level.
/// </summary>
public class GraphicVeriationSet : MonoBehaviour
{
	[Serializable]
	public class MaterialSet
	{
		public OptionManager.GraphicLevel enGraphicLevel;
		public List<Material> ltMaterials = new List<Material>();
	}

	public List<MaterialSet> ltMaterialSets = new List<MaterialSet>();

	/// <summary>
	/// The set for the level, or null when there is none.
	/// </summary>
	public MaterialSet GetMaterialSetByLevel(OptionManager.GraphicLevel enGraphicLevel)
	{
		return ltMaterialSets.Find(x => x.enGraphicLevel == enGraphicLevel);
	}
}
