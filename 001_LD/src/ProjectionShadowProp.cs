using UnityEngine;

/// <summary>
/// Per-model shadow settings a ProjectionShadow takes when its bUseShadowProp is set, and the
/// shadow option types.
/// </summary>
public class ProjectionShadowProp : MonoBehaviour
{
	/// <summary>
	/// The value is the texture's width and height in pixels.
	/// </summary>
	public enum TextureSize
	{
		Tex_128 = 128,
		Tex_256 = 256,
		Tex_512 = 512,
	}

	public enum OrientType
	{
		Orient_CastPosition,
		Orient_CastRotation,
	}

	public enum RenderType
	{
		Render_RealTime,
		Render_Once,
	}

	public enum ProjectionType
	{
		Projection_Orthographic,
		Projection_Perspective,
	}

	public TextureSize enTextureSize = TextureSize.Tex_256;
	public float fLightness = 0.5f;
}
