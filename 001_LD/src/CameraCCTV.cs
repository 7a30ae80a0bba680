using UnityEngine;

/// <summary>
/// Fixed camera: keeps its place and turns toward the view target, as a security camera does.
/// </summary>
public class CameraCCTV : CameraDefault
{
}
