/*
 * Exposes scene-tuned drag, camera and sound distance values statically through the last instance
 * to run Awake. When no instance has run Awake, the getters return built-in defaults equal to the
 * field initializers.
 */
using UnityEngine;

public class Values : MonoBehaviour
{
	static Values settings;
	
	public float dragMoveThresholdUnit = 10f;
	public float cancelCameraMoveNearUnit = 20f;
	public float dragMoveThresholdMap = 50f;
	public float cameraFocusExtra = 6.5f;
	public float sfxMaxDistToSummoner = 100f;
	
	public static float DragUnit{get{if (settings == null) return 10f; return settings.dragMoveThresholdUnit;}}
	public static float CancelCameraMove{get{if (settings == null) return 20f; return settings.cancelCameraMoveNearUnit;}}
	public static float DragMap{get{if (settings == null) return 50f; return settings.dragMoveThresholdMap;}}
	public static float CameraFocusExtra
	{
		get
		{
			float extra = 6.5f;
			if (settings != null) extra = settings.cameraFocusExtra;
			
			// Scales relative to a 4:3 screen: at 16:9 the result is 6.5 × 1.3333 / 1.7778 =
			// 4.875. This needs Camera.main to exist.
			float aspectRatio = 1.3333334f;
			extra *= aspectRatio / Camera.main.aspect;
			
			return extra;
		}
	}
	public static float SfxMaxDistToSummoner{get{if (settings == null) return 100f; return settings.sfxMaxDistToSummoner;}}

	protected void Awake()
	{
		settings = this;
	}
}
