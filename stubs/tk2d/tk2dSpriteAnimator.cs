// Stand-in for the 2D Toolkit (tk2d) library: tk2dSpriteAnimator, which plays sprite animation clips frame by frame.
using System;
using UnityEngine;

/// <summary>
/// Each Update advances the playhead by Time.deltaTime at the clip's fps and shows the frame
/// reached on the Sprite. Every frame passed that carries an event raises
/// AnimationEventTriggered, frame 0 included, never inside Play. Once clips stop on their last
/// frame after frames / fps seconds; Loop clips wrap.
/// </summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
	/// <summary>The clips this animator can play, looked up by name.</summary>
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	/// <summary>Raised with (this animator, the playing clip, the index of the frame reached).</summary>
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

	tk2dSpriteAnimationClip currentClip;
	bool playing;
	float playTime;
	int lastFrame;
	int playCount;

	// A small allowance so that float sums of frame times land on the frame they add up to.
	const float FrameEpsilon = 1e-4f;

	public tk2dBaseSprite Sprite
	{
		get { return GetComponent<tk2dBaseSprite>(); }
	}

	public bool Playing
	{
		get { return playing; }
	}

	/// <summary>The clip played last; kept after it stops.</summary>
	public tk2dSpriteAnimationClip CurrentClip
	{
		get { return currentClip; }
	}

	public int GetClipIdByName(string name)
	{
		for (int i = 0; i < clips.Length; ++i)
		{
			if (clips[i] != null && clips[i].name == name) return i;
		}
		return -1;
	}

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		int id = GetClipIdByName(name);
		return id < 0 ? null : clips[id];
	}

	/// <summary>Plays the named clip from its start, restarting it if it is the one playing.</summary>
	public void Play(string name)
	{
		tk2dSpriteAnimationClip clip = GetClipByName(name);
		if (clip == null)
		{
			Debug.LogWarning("tk2dSpriteAnimator on " + gameObject.name + ": no clip named \"" + name + "\"");
			return;
		}
		currentClip = clip;
		playing = clip.frames.Length > 0;
		playTime = 0f;
		lastFrame = -1;
		++playCount;
		tk2dBaseSprite sprite = Sprite;
		if (playing && sprite != null) sprite.spriteId = clip.frames[0].spriteId;
	}

	public void Stop()
	{
		playing = false;
		++playCount;
	}

	void Update()
	{
		if (!playing) return;
		tk2dSpriteAnimationClip clip = currentClip;
		int frameCount = clip.frames.Length;
		bool once = clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once;
		playTime += Time.deltaTime;
		int reached = Mathf.FloorToInt(playTime * clip.fps + FrameEpsilon);
		bool finished = once && reached >= frameCount;
		if (finished) reached = frameCount - 1;

		int play = playCount;
		tk2dBaseSprite sprite = Sprite;
		for (int frame = lastFrame + 1; frame <= reached; ++frame)
		{
			lastFrame = frame;
			int index = frame % frameCount;
			tk2dSpriteAnimationFrame shown = clip.frames[index];
			if (sprite != null) sprite.spriteId = shown.spriteId;
			if (!string.IsNullOrEmpty(shown.eventInfo) && AnimationEventTriggered != null)
			{
				AnimationEventTriggered(this, clip, index);
				// A handler that played or stopped a clip has taken over.
				if (play != playCount) return;
			}
		}
		if (finished)
		{
			playing = false;
			playTime = frameCount / clip.fps;
		}
	}
}
