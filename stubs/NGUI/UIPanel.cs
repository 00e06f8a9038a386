// Stand-in for the NGUI library: UIPanel, the container that draws the widgets below it.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] float panelAlpha = 1f;

	public float alpha
	{
		get { return panelAlpha; }
		set { panelAlpha = value; }
	}

	public GameObject cachedGameObject
	{
		get { return gameObject; }
	}
}
