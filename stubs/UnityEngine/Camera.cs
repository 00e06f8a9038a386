// Stand-in for Unity's engine API (UnityEngine): Camera, its screen size and aspect (set by the host)
// and the rays through screen points.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public int pixelWidth { get; set; } = 1280;
		public int pixelHeight { get; set; } = 720;

		float m_Aspect;

		/// <summary>pixelWidth / pixelHeight unless set.</summary>
		public float aspect
		{
			get { return m_Aspect > 0f ? m_Aspect : pixelWidth / (float)pixelHeight; }
			set { m_Aspect = value; }
		}

		/// <summary>The first enabled camera on an active object tagged "MainCamera", else null.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
				{
					if (go.tag != "MainCamera" || !go.IsLive) continue;
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		/// <summary>A ray from the near plane through the screen point (pixels, origin bottom left), cast
		/// straight ahead as an orthographic camera casts it.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Transform t = transform;
			Quaternion r = t.rotation;
			Vector3 right = r * Vector3.right, up = r * Vector3.up, forward = r * Vector3.forward;
			float nx = position.x / pixelWidth * 2f - 1f, ny = position.y / pixelHeight * 2f - 1f;
			Vector3 origin = t.position + right * (nx * orthographicSize * aspect) + up * (ny * orthographicSize) + forward * nearClipPlane;
			return new Ray(origin, forward);
		}

		internal override void CopyEngineState(Component source)
		{
			base.CopyEngineState(source);
			Camera c = (Camera)source;
			orthographicSize = c.orthographicSize;
			nearClipPlane = c.nearClipPlane;
			pixelWidth = c.pixelWidth;
			pixelHeight = c.pixelHeight;
			m_Aspect = c.m_Aspect;
		}
	}
}
