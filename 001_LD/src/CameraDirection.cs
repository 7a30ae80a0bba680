using UnityEngine;

/// <summary>
/// A camera start move placed in the scene: the camera tweens to this object's local position
/// after delay seconds, over time seconds, along animationCurve.
/// </summary>
public class CameraDirection : MonoBehaviour
{
	public float delay = 0.0f;
	public float time = 1.0f;
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(1.0f, 1.0f));
}
