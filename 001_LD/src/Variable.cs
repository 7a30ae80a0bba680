using UnityEngine;

/// <summary>
/// Builds the small value types the UI code sets up inline. Integer colours are 0-255 channels,
/// float colours are 0-1 channels.
/// </summary>
public static class Variable
{
	public static Vector2 GetVector2(float x, float y)
	{
		return new Vector2(x, y);
	}

	public static Vector3 GetVector3(float x, float y, float z)
	{
		return new Vector3(x, y, z);
	}

	public static Color GetColor(int r, int g, int b)
	{
		return new Color(r / 255f, g / 255f, b / 255f);
	}

	public static Color GetColor(int r, int g, int b, int a)
	{
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}

	public static Color GetColor(float r, float g, float b)
	{
		return new Color(r, g, b);
	}

	public static Color GetColor(float r, float g, float b, float a)
	{
		return new Color(r, g, b, a);
	}

	/// <summary>
	/// The NGUI label colour code of the colour, e.g. "[FF9D2A]".
	/// </summary>
	public static string GetColorString(Color kColor)
	{
		return string.Format("[{0:X2}{1:X2}{2:X2}]", (int)(Mathf.Clamp01(kColor.r) * 255f), (int)(Mathf.Clamp01(kColor.g) * 255f), (int)(Mathf.Clamp01(kColor.b) * 255f));
	}

	public static string GetString(params string[] arrStrings)
	{
		return string.Concat(arrStrings);
	}
}
