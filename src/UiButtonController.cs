using UnityEngine;

/// <summary>
/// NGUI click receiver: the click message raises onButtonClick.
/// </summary>
public class UiButtonController : MonoBehaviour
{
	public event System.Action onButtonClick;

	void OnClick()
	{
		if(onButtonClick != null)
		{
			onButtonClick();
		}
	}
}
