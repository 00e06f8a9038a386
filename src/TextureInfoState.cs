/// <summary>
/// Whether a TextureInfo's texture is in memory.
/// </summary>
public enum TextureInfoState { Unloaded, Loaded }
