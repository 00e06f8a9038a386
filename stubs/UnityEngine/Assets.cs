// Stand-in for Unity's engine API (UnityEngine): asset types (TextAsset, Material, Texture,
// Texture2D) and AnimationCurve with its keyframes.
using System;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string m_Text;

		public TextAsset(string text) { m_Text = text; }

		public string text { get { return m_Text; } }
		public override string ToString() { return m_Text; }
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		/// <summary>
		/// Width and height are ignored in this stub; Unity's constructor allocates a texture of
		/// that size.
		/// </summary>
		public Texture2D(int width, int height) { }
	}

	public class Material : Object
	{
		public Texture mainTexture { get; set; }
	}

	public struct Keyframe
	{
		public float time;
		public float value;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
		}
	}

	/// <summary>Linear between keys, clamped outside them.</summary>
	[Serializable]
	public class AnimationCurve
	{
		[SerializeField]
		Keyframe[] m_Keys;

		public AnimationCurve(params Keyframe[] keys) { m_Keys = keys; }

		/// <summary>
		/// Unity follows each key's tangents rather than straight lines.
		/// </summary>
		public float Evaluate(float time)
		{
			if (m_Keys == null || m_Keys.Length == 0) return 0f;
			if (time <= m_Keys[0].time) return m_Keys[0].value;
			for (int i = 1; i < m_Keys.Length; i++)
			{
				Keyframe a = m_Keys[i - 1], b = m_Keys[i];
				if (time > b.time) continue;
				float span = b.time - a.time;
				return span <= 0f ? b.value : a.value + (b.value - a.value) * (time - a.time) / span;
			}
			return m_Keys[m_Keys.Length - 1].value;
		}
	}
}
