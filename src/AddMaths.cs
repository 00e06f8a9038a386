using UnityEngine;

/// <summary>
/// Geometry on the ground plane (XZ).
/// </summary>
public static class AddMaths
{
	/// <summary>
	/// Whether the point lies in the ellipse of those x and z radii around the center; the border
	/// counts as inside when inclusive.
	/// </summary>
	public static bool IsWithin2dEllipse(Vector3 _point, Vector3 _center, float _radiusX, float _radiusZ, bool _inclusive)
	{
		float dx = (_point.x - _center.x) / _radiusX;
		float dz = (_point.z - _center.z) / _radiusZ;
		float distance = dx * dx + dz * dz;
		return _inclusive ? distance <= 1f : distance < 1f;
	}
}
