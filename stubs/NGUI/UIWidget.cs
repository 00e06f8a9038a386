// Stand-in for the NGUI library: UIWidget, the base of drawn UI elements (sprites, labels).
using UnityEngine;

/// <summary>
/// Colour and depth live in serialized fields so that copies made by Instantiate keep them.
/// alpha is the colour's alpha.
/// </summary>
public class UIWidget : MonoBehaviour
{
	[SerializeField] Color widgetColor = Color.white;
	[SerializeField] int widgetDepth;

	public Color color
	{
		get { return widgetColor; }
		set { widgetColor = value; }
	}

	public float alpha
	{
		get { return widgetColor.a; }
		set { widgetColor.a = value; }
	}

	public int depth
	{
		get { return widgetDepth; }
		set { widgetDepth = value; }
	}

	public Transform cachedTransform
	{
		get { return transform; }
	}

	public GameObject cachedGameObject
	{
		get { return gameObject; }
	}
}
