using UnityEngine;
using Vectrosity;

/// <summary>
/// Makes the ground rings that mark where a spell will land.
/// </summary>
public class CircleRangeFactory : SelfCreatedSingleton<CircleRangeFactory>
{
	const float LINE_WIDTH = 4f;

	/// <summary>
	/// A closed ring of _segments segments around the origin of its vectorObject, squashed in depth
	/// by Const.IsoPercentage like the ground; a null material is allowed.
	/// </summary>
	public VectorLine CreateEllipse(string _name, float _radius, Color _color, int _segments, Material _material)
	{
		Vector3[] points = Helper.CirclePositions(Vector3.zero, _segments, _radius);
		for (int i = 0; i < points.Length; i++)
		{
			points[i].z *= Const.IsoPercentage;
		}
		VectorLine line = new VectorLine(_name, points, _color, _material, LINE_WIDTH, LineType.Continuous, Joins.Weld);
		line.Draw3D();
		return line;
	}
}
