// Stand-in for the ClockStone Audio Toolkit: AudioController, which plays sounds and music by audio ID.
using UnityEngine;

/// <summary>
/// Nothing is heard: each call prints what it plays ("[Audio] play <id>", "[Audio] music <id>",
/// "[Audio] stop music <id>"). The music plays on a GameObject of its own, so a scene teardown
/// that destroys every object also ends it.
/// </summary>
public static class AudioController
{
	static GameObject musicObject;
	static string music = "";

	public static void Play(string audioID)
	{
		Debug.Log("[Audio] play " + audioID);
	}

	/// <summary>Plays audioID as the music, replacing the music playing.</summary>
	public static void PlayMusic(string audioID)
	{
		Debug.Log("[Audio] music " + audioID);
		if (musicObject == null) musicObject = new GameObject("AudioController music");
		music = audioID;
	}

	/// <summary>The audio ID of the music playing, or "" when none plays.</summary>
	public static string GetCurrentMusic()
	{
		return musicObject != null ? music : "";
	}

	public static void StopMusic()
	{
		Debug.Log("[Audio] stop music " + GetCurrentMusic());
		music = "";
	}
}
