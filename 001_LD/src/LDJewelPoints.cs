using UnityEngine;

/// <summary>
/// A jewel's grade or level as a row of points; the point sprite follows the jewel type and its
/// shine, named by strGradeSpriteFormat / strLevelSpriteFormat ({0} type, {1} shine).
/// </summary>
public class LDJewelPoints : MonoBehaviour
{
	public UISprite[]	Points = new UISprite[0];
	public string		strGradeSpriteFormat = "jewel_grade_{0}_{1}";
	public string		strLevelSpriteFormat = "jewel_level_{0}_{1}";

	public void SetPoints(int iCount, int iJewelType, int iShine, bool bGrade)
	{
		string strSpriteName = string.Format(bGrade ? strGradeSpriteFormat : strLevelSpriteFormat, iJewelType, iShine);

		for (int i = 0; i < Points.Length; ++i)
		{
			if (Points[i] == null)
				continue;

			Points[i].gameObject.SetActive(i < iCount);
			Points[i].spriteName = strSpriteName;
		}
	}
}
