// Stand-in for the Mobile Native Popups plug-in: MobileNativeMessage, a native message box with one button.
using UnityEngine;

/// <summary>Prints its texts: "[Message] title: message [ok]".</summary>
public class MobileNativeMessage
{
	public MobileNativeMessage(string title, string message, string ok)
	{
		Debug.Log("[Message] " + title + ": " + message + " [" + ok + "]");
	}
}
