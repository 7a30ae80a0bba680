using UnityEngine;

/// <summary>
/// Puts the font of the chosen language (Resources "Font/&lt;LANGUAGE&gt;") on every dynamic-font
/// label.
/// </summary>
public static class FontManager
{
	private static Font kCurrentFont = null;
	private static LANGUAGE_TYPE enFontLanguage;

	public static void SetFontsByLanguage(LANGUAGE_TYPE enLanguage)
	{
		if (kCurrentFont != null && enFontLanguage == enLanguage)
			return;

		Font kFont = Resources.Load("Font/" + enLanguage.ToString(), typeof(Font)) as Font;
		if (kFont == null)
			return;

		enFontLanguage = enLanguage;
		kCurrentFont = kFont;

		foreach (UILabel kLabel in Object.FindObjectsOfType<UILabel>())
		{
			if (kLabel.trueTypeFont != null)
				kLabel.trueTypeFont = kCurrentFont;
		}
	}
}
