using UnityEngine;

/// <summary>
/// Measures the group's active widgets: Size is the width and height of the area they cover, in
/// the group's local space. Call SetGruopSize after the contents change.
/// </summary>
public class GroupSizeHelper : MonoBehaviour
{
	public Vector2 Size = Vector2.zero;

	public void SetGruopSize()
	{
		bool bFound = false;
		Vector2 vMin = Vector2.zero;
		Vector2 vMax = Vector2.zero;

		foreach (UIWidget kWidget in GetComponentsInChildren<UIWidget>())
		{
			Vector3 vCenter = transform.InverseTransformPoint(kWidget.transform.position);
			Vector2 vHalf = new Vector2(kWidget.width * 0.5f, kWidget.height * 0.5f);
			Vector2 vLow = new Vector2(vCenter.x, vCenter.y) - vHalf;
			Vector2 vHigh = new Vector2(vCenter.x, vCenter.y) + vHalf;

			vMin = bFound ? Vector2.Min(vMin, vLow) : vLow;
			vMax = bFound ? Vector2.Max(vMax, vHigh) : vHigh;
			bFound = true;
		}

		Size = vMax - vMin;
	}
}
