using UnityEngine;

/// <summary>
/// The battle GUI: its camera and the layer mask of the 2D GUI.
/// </summary>
public class UiGameController : MonoBehaviour
{
	public Camera uiCamera;
	public LayerMask mask2dGUI;

	private static UiGameController uiGame;

	public static Camera UiCamera
	{
		get { return uiGame.uiCamera; }
	}

	public static int Mask2dGUI
	{
		get { return uiGame.mask2dGUI; }
	}

	protected void Awake()
	{
		uiGame = this;
	}
}
