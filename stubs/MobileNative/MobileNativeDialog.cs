// Stand-in for the Mobile Native Popups plug-in: MobileNativeDialog, a native yes/no dialog.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Prints its texts ("[Dialog] title: message [yes/no]") and waits for an answer: the host (the
/// player's side) finds the oldest unanswered dialog in Pending and calls Answer, which raises
/// OnComplete once. A dialog is shown on a GameObject of its own, so a scene teardown that
/// destroys every object also closes it.
/// </summary>
public class MobileNativeDialog
{
	static readonly List<MobileNativeDialog> open = new List<MobileNativeDialog>();

	public Action<MNDialogResult> OnComplete;

	readonly GameObject window;
	bool answered;

	public MobileNativeDialog(string title, string message, string yes, string no)
	{
		Debug.Log("[Dialog] " + title + ": " + message + " [" + yes + "/" + no + "]");
		window = new GameObject("MobileNativeDialog");
		open.Add(this);
	}

	/// <summary>The oldest dialog still waiting for an answer, or null.</summary>
	public static MobileNativeDialog Pending
	{
		get
		{
			open.RemoveAll(dialog => dialog.window == null);
			return open.Count > 0 ? open[0] : null;
		}
	}

	/// <summary>Answers the dialog with the button pressed: closes it and raises OnComplete (once).</summary>
	public void Answer(MNDialogResult result)
	{
		if (answered) return;
		answered = true;
		open.Remove(this);
		UnityEngine.Object.Destroy(window);
		Debug.Log("[Dialog] answered " + result);
		if (OnComplete != null) OnComplete(result);
	}
}
