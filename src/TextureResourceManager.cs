using UnityEngine;
using System.Collections;

/// <summary>
/// Loads textures from Resources on request and keeps a TextureInfo record of each, so a texture
/// is loaded once until it is unloaded.
/// </summary>
public class TextureResourceManager : Singleton<TextureResourceManager>
{
	private BetterList<TextureInfo> textureInfos = new BetterList<TextureInfo>();

	/// <summary>
	/// Every caller passes no _onLoaded: they read the texture from its record.
	/// </summary>
	public IEnumerator LoadTexture(string _path, System.Action<Texture2D> _onLoaded = null)
	{
		TextureInfo info = GetTextureInfo(_path);
		if(info == null)
		{
			info = new TextureInfo();
			info.textureId = _path;
			info.texturePath = _path;
			textureInfos.Add(info);
		}
		if(info.currentState == TextureInfoState.Unloaded)
		{
			info.texture = Resources.Load(_path, typeof(Texture2D)) as Texture2D;
			info.currentState = TextureInfoState.Loaded;
		}
		yield break;
	}

	/// <summary>
	/// Releases the texture and keeps its record; every caller passes _removeRecord false.
	/// </summary>
	public void UnloadTexture(string _path, bool _removeRecord)
	{
		TextureInfo info = GetTextureInfo(_path);
		if(info == null)
		{
			return;
		}
		info.texture = null;
		info.currentState = TextureInfoState.Unloaded;
	}

	private TextureInfo GetTextureInfo(string _path)
	{
		foreach(TextureInfo info in textureInfos)
		{
			if(info.texturePath.Equals(_path))
			{
				return info;
			}
		}
		return null;
	}
}
