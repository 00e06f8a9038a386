// Stand-in for the Vectrosity library: VectorLine, a line through points, drawn through its own GameObject.
using UnityEngine;

namespace Vectrosity
{
	/// <summary>
	/// Nothing is rendered: Draw3D records the drawn part of the line (points drawStart to drawEnd)
	/// in world space through vectorObject's transform, readable in drawnPoints.
	/// </summary>
	public class VectorLine
	{
		public GameObject vectorObject;
		public Vector3[] points3;
		public int drawStart;
		public int drawEnd;

		/// <summary>The world positions of the points drawn by the last Draw3D; empty before it.</summary>
		public Vector3[] drawnPoints = new Vector3[0];

		/// <summary>A 3D line named name through points; it draws the whole line until drawStart/drawEnd change.</summary>
		public VectorLine(string name, Vector3[] points, Color color, Material material, float width, LineType lineType, Joins joins)
		{
			vectorObject = new GameObject(name);
			points3 = points;
			drawStart = 0;
			drawEnd = points.Length - 1;
		}

		public void Draw3D()
		{
			int start = Mathf.Max(drawStart, 0);
			int end = Mathf.Min(drawEnd, points3.Length - 1);
			Transform t = vectorObject.transform;
			drawnPoints = new Vector3[Mathf.Max(end - start + 1, 0)];
			for (int i = start; i <= end; ++i) drawnPoints[i - start] = t.TransformPoint(points3[i]);
		}

		/// <summary>Destroys the line's GameObject and clears the reference.</summary>
		public static void Destroy(ref VectorLine line)
		{
			if (line == null) return;
			Object.Destroy(line.vectorObject);
			line = null;
		}
	}
}
