/*
 * Swaps NGUI sprite atlases in the open scene from the inspector's context menu, and also loads or
 * unloads one texture chosen for the device's phone type at runtime. RefAtlasInfos is built lazily
 * the first time it is read. It pairs each Resources path with the reference atlas loaded from
 * that path plus "Ref". The ref, SD and HD commands walk the sprites array, so it must first be
 * filled by GetUISpriteReferences or the inspector. StripEmptyTexture and RefillTexture search the
 * scene themselves, and they clear and restore the textures of the replacement atlases set by the
 * SD and HD commands.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// ExecuteInEditMode lets the component run in the editor without entering play mode, where the
/// ContextMenu commands are used.
/// </summary>
[ExecuteInEditMode]
public class NGUIAtlasManager : Singleton<NGUIAtlasManager>
{
    /// <summary>
    /// Each path is a Resources path without an extension. The reference atlas is loaded from the
    /// path plus "Ref", the SD atlas and texture from the bare path, and the HD ones from the path
    /// plus "_HD".
    /// </summary>
    public const string ACH_UI_PATH = "Atlas/Achievement_UI/AtlasAchievementUI";
    public const string COLLECTION_UI_PATH = "Atlas/Collection_UI/AtlasCollectionUI";
    public const string GENERIC_PATH = "Atlas/Generic/GenericAtlas";
    public const string GENERIC_WORLD_MAP_PATH = "Atlas/Generic/AtlasWorldMap";
    public const string LVL_SEL_UI_PATH = "Atlas/Level_Selection_UI/AtlasLevelSelectionUI";
    public const string UI_INFO_PATH = "Atlas/UI_Info_Bg/AtlasUIInfoBg";
    public const string UNIT_SELECT_PATH = "Atlas/Unit_Select/AtlasUnitSelect";
    public const string UPGRADE_BG_PATH = "Atlas/Upgrade_Bg/AtlasUpgradeBg";
    public const string UPGRADE_UNIT_PATH = "Atlas/Upgrade_Unit/AtlasUpgradeUnit";
    public const string GOK_PATH = "Atlas/GOK/GOK_Atlas";
    public const string TAVERN_PATH = "Atlas/TavernUI/AtlasTavernUI";
    public const string MAIN_MENU_PATH = "Atlas/Main_Menu/AtlasMainMenu";
    public const string MAIN_MENU_BG_PATH = "Atlas/Main_Menu/AtlasMainMenuBackground";
    public const string WORLD_MAP_BG = "Atlas/Generic/AtlasWorldMapBG/AtlasWorldMapBG";
    public const string BATTLE_GUIDE = "Atlas/Battle_Guides/Battle_Guide_Atlas";
    public const string COMIC_OP = "Atlas/Comic_OP/Comic_OP";
    public const string BATTLE_TIP = "Atlas/Battle_Tips/Battle_Tips_Atlas";
    public const string COMIC_ED1 = "Atlas/Comic_ED/Comic_ED1";
    public const string COMIC_ED2 = "Atlas/Comic_ED/Comic_ED2";
    public const string RATING_UI = "Atlas/Rating_UI/Rating_UI";

    public const string ATLAS_640 = "Atlas_iPhone/640/Atlas_640";
    public const string MAIN_MENU_640 = "Atlas_iPhone/640_Main_Menu/Atlas_640_Main_Menu";


    /// <summary>
    /// Snapshot of scene sprites that the ref, SD and HD commands iterate; it is not refreshed
    /// automatically when the scene changes.
    /// </summary>
    public UISprite[] sprites;
    /// <summary>
    /// Stays null until RefAtlasInfos is first read, then holds the same list for the life of this
    /// component.
    /// </summary>
    BetterList<UIAtlasInfo> _refAtlasInfos = null;
    BetterList<UIAtlasInfo> RefAtlasInfos
    {
        get
        {
            // Built only once, so an entry whose reference atlas failed to load keeps a null atlas
            // on every later lookup.
            if (_refAtlasInfos == null)
            {
                _refAtlasInfos = new BetterList<UIAtlasInfo>();
                UIAtlasInfo atlasInfo = null;

                atlasInfo = new UIAtlasInfo();
                atlasInfo.atlasPath = ACH_UI_PATH;
                // Resources.Load returns null for a missing asset, and the "as" cast yields null
                // for a wrong type. Such entries are still added and are skipped by the lookups
                // below.
                atlasInfo.referenceAtlases = Resources.Load(atlasInfo.atlasPath + "Ref", typeof(UIAtlas)) as UIAtlas;
                _refAtlasInfos.Add(atlasInfo);

                atlasInfo = new UIAtlasInfo();
                atlasInfo.atlasPath = COLLECTION_UI_PATH;
                atlasInfo.referenceAtlases = Resources.Load(atlasInfo.atlasPath + "Ref", typeof(UIAtlas)) as UIAtlas;
                _refAtlasInfos.Add(atlasInfo);

                atlasInfo = new UIAtlasInfo();
                atlasInfo.atlasPath = GENERIC_WORLD_MAP_PATH;
                atlasInfo.referenceAtlases = Resources.Load(atlasInfo.atlasPath + "Ref", typeof(UIAtlas)) as UIAtlas;
                _refAtlasInfos.Add(atlasInfo);

                atlasInfo = new UIAtlasInfo();
                atlasInfo.atlasPath = LVL_SEL_UI_PATH;
                atlasInfo.referenceAtlases = Resources.Load(atlasInfo.atlasPath + "Ref", typeof(UIAtlas)) as UIAtlas;
                _refAtlasInfos.Add(atlasInfo);

                atlasInfo = new UIAtlasInfo();
                atlasInfo.atlasPath = UI_INFO_PATH;
                atlasInfo.referenceAtlases = Resources.Load(atlasInfo.atlasPath + "Ref", typeof(UIAtlas)) as UIAtlas;
                _refAtlasInfos.Add(atlasInfo);

                atlasInfo = new UIAtlasInfo();
                atlasInfo.atlasPath = UNIT_SELECT_PATH;
                atlasInfo.referenceAtlases = Resources.Load(atlasInfo.atlasPath + "Ref", typeof(UIAtlas)) as UIAtlas;
                _refAtlasInfos.Add(atlasInfo);

                atlasInfo = new UIAtlasInfo();
                atlasInfo.atlasPath = UPGRADE_BG_PATH;
                atlasInfo.referenceAtlases = Resources.Load(atlasInfo.atlasPath + "Ref", typeof(UIAtlas)) as UIAtlas;
                _refAtlasInfos.Add(atlasInfo);

                atlasInfo = new UIAtlasInfo();
                atlasInfo.atlasPath = UPGRADE_UNIT_PATH;
                atlasInfo.referenceAtlases = Resources.Load(atlasInfo.atlasPath + "Ref", typeof(UIAtlas)) as UIAtlas;
                _refAtlasInfos.Add(atlasInfo);

                atlasInfo = new UIAtlasInfo();
                atlasInfo.atlasPath = GOK_PATH;
                atlasInfo.referenceAtlases = Resources.Load(atlasInfo.atlasPath + "Ref", typeof(UIAtlas)) as UIAtlas;
                _refAtlasInfos.Add(atlasInfo);

                atlasInfo = new UIAtlasInfo();
                atlasInfo.atlasPath = TAVERN_PATH;
                atlasInfo.referenceAtlases = Resources.Load(atlasInfo.atlasPath + "Ref", typeof(UIAtlas)) as UIAtlas;
                _refAtlasInfos.Add(atlasInfo);

                atlasInfo = new UIAtlasInfo();
                atlasInfo.atlasPath = MAIN_MENU_PATH;
                atlasInfo.referenceAtlases = Resources.Load(atlasInfo.atlasPath + "Ref", typeof(UIAtlas)) as UIAtlas;
                _refAtlasInfos.Add(atlasInfo);

                atlasInfo = new UIAtlasInfo();
                atlasInfo.atlasPath = MAIN_MENU_BG_PATH;
                atlasInfo.referenceAtlases = Resources.Load(atlasInfo.atlasPath + "Ref", typeof(UIAtlas)) as UIAtlas;
                _refAtlasInfos.Add(atlasInfo);

                atlasInfo = new UIAtlasInfo();
                atlasInfo.atlasPath = WORLD_MAP_BG;
                atlasInfo.referenceAtlases = Resources.Load(atlasInfo.atlasPath + "Ref", typeof(UIAtlas)) as UIAtlas;
                _refAtlasInfos.Add(atlasInfo);

                atlasInfo = new UIAtlasInfo();
                atlasInfo.atlasPath = BATTLE_GUIDE;
                atlasInfo.referenceAtlases = Resources.Load(atlasInfo.atlasPath + "Ref", typeof(UIAtlas)) as UIAtlas;
                _refAtlasInfos.Add(atlasInfo);

                atlasInfo = new UIAtlasInfo();
                atlasInfo.atlasPath = COMIC_OP;
                atlasInfo.referenceAtlases = Resources.Load(atlasInfo.atlasPath + "Ref", typeof(UIAtlas)) as UIAtlas;
                _refAtlasInfos.Add(atlasInfo);

                atlasInfo = new UIAtlasInfo();
                atlasInfo.atlasPath = BATTLE_TIP;
                atlasInfo.referenceAtlases = Resources.Load(atlasInfo.atlasPath + "Ref", typeof(UIAtlas)) as UIAtlas;
                _refAtlasInfos.Add(atlasInfo);

                atlasInfo = new UIAtlasInfo();
                atlasInfo.atlasPath = COMIC_ED1;
                atlasInfo.referenceAtlases = Resources.Load(atlasInfo.atlasPath + "Ref", typeof(UIAtlas)) as UIAtlas;
                _refAtlasInfos.Add(atlasInfo);

                atlasInfo = new UIAtlasInfo();
                atlasInfo.atlasPath = COMIC_ED2;
                atlasInfo.referenceAtlases = Resources.Load(atlasInfo.atlasPath + "Ref", typeof(UIAtlas)) as UIAtlas;
                _refAtlasInfos.Add(atlasInfo);

                atlasInfo = new UIAtlasInfo();
                atlasInfo.atlasPath = RATING_UI;
                atlasInfo.referenceAtlases = Resources.Load(atlasInfo.atlasPath + "Ref", typeof(UIAtlas)) as UIAtlas;
                _refAtlasInfos.Add(atlasInfo);

                atlasInfo = new UIAtlasInfo();
                atlasInfo.atlasPath = MAIN_MENU_640;
                // This entry loads the bare path without "Ref", so the atlas itself serves as the
                // reference atlas for its name matches.
                atlasInfo.referenceAtlases = Resources.Load(atlasInfo.atlasPath, typeof(UIAtlas)) as UIAtlas;
                _refAtlasInfos.Add(atlasInfo);

                atlasInfo = new UIAtlasInfo();
                atlasInfo.atlasPath = ATLAS_640;
                atlasInfo.referenceAtlases = Resources.Load(atlasInfo.atlasPath + "Ref", typeof(UIAtlas)) as UIAtlas;
                _refAtlasInfos.Add(atlasInfo);
            }
            return _refAtlasInfos;
        }
    }

    [ContextMenu("Get all uisprites references")]
    void GetUISpriteReferences()
    {
        // Only objects in loaded scenes that are active are returned, so sprites on inactive
        // objects are not in the array.
        sprites = FindObjectsOfType<UISprite>();
    }

    [ContextMenu("Change sprite to ref atlas")]
    void ChangeAtlasToRef()
    {
        foreach (UISprite sprite in sprites)
        {
            if (sprite.atlas == null)
            {
                continue;
            }
            // Keeps the sprite's current atlas when no reference name contains this atlas's name,
            // because that atlas is passed as the default.
            sprite.atlas = GetRefAtlas(sprite.atlas.name, sprite.atlas);
        }
    }

    /// <summary>
    /// Returns the first reference atlas whose name contains name, or defaultAtlas when there is
    /// none.
    /// </summary>
    UIAtlas GetRefAtlas(string name, UIAtlas defaultAtlas)
    {
        foreach (UIAtlasInfo atlasInfo in RefAtlasInfos)
        {
            // Matching is by substring, so the first entry in list order whose reference name
            // contains the given name wins. Reordering RefAtlasInfos can change which atlas is
            // chosen. An entry whose reference atlas did not load is skipped.
            if (atlasInfo.referenceAtlases != null && atlasInfo.referenceAtlases.name.Contains(name))
            {
                return atlasInfo.referenceAtlases;
            }
        }

        return defaultAtlas;
    }

    [ContextMenu("Add rigidbody")]
    void AddRigidbody()
    {
        // Turns every active collider in the scene into a trigger that carries a kinematic,
        // gravity-free Rigidbody.
        Collider[] allObjects = ((Collider[])FindObjectsOfType(typeof(Collider)));

        foreach (Collider o in allObjects)
        {
            if (o.GetComponent<Rigidbody>() == null)
            {
                o.gameObject.AddComponent<Rigidbody>();
            }
            // Set even on a Rigidbody that already existed, so any existing non-kinematic body is
            // changed as well.
            o.GetComponent<Rigidbody>().isKinematic = true;
            o.GetComponent<Rigidbody>().useGravity = false;

            if (o.isTrigger == false)
            {
                // Only colliders that were solid are logged, which lists exactly the ones this
                // command converted.
                print(o.name);
                o.isTrigger = true;
            }
        }
    }

    [ContextMenu("Change sprite to sd atlas")]
    public void ChangeToSDAtlas()
    {
        foreach (UISprite sprite in sprites)
        {
            if (sprite.atlas == null)
            {
                continue;
            }
            // The replacement is set on the sprite's atlas object, so every sprite sharing that
            // atlas changes with it. If the atlas name matches no entry, GetAtlas returns null and
            // clears the replacement.
            sprite.atlas.replacement = GetAtlas(sprite.atlas.name, string.Empty, sprite.atlas.replacement);
        }
    }

    [ContextMenu("Change sprite to hd atlas")]
    public void ChangeToHDAtlas()
    {
        foreach (UISprite sprite in sprites)
        {
            if (sprite.atlas == null)
            {
                continue;
            }
            // Example: for the reference atlas of the ACH_UI_PATH entry, this loads
            // "Atlas/Achievement_UI/AtlasAchievementUI_HD". If that asset is missing, the current
            // replacement is kept.
            sprite.atlas.replacement = GetAtlas(sprite.atlas.name, "_HD", sprite.atlas.replacement);
        }
    }

    [ContextMenu("Strip empty texture")]
    void StripEmptyTexture()
    {
        // This local array hides the sprites field, so this command and RefillTexture always scan
        // the scene afresh.
        UISprite[] sprites = (FindObjectsOfType(typeof(UISprite)) as UISprite[]);
        foreach (UISprite sprite in sprites)
        {
            // This clears the texture on the shared replacement material. RefillTexture puts it
            // back by loading it from Resources. Sprites with no replacement are skipped.
            if (sprite.atlas == null || sprite.atlas.replacement == null)
            {
                continue;
            }
            // The material belongs to the replacement atlas, so every sprite that uses this
            // replacement loses its texture.
            sprite.atlas.replacement.spriteMaterial.mainTexture = null;
        }
    }

    [ContextMenu("Refill texture")]
    void RefillTexture()
    {
        UISprite[] sprites = (FindObjectsOfType(typeof(UISprite)) as UISprite[]);
        foreach (UISprite sprite in sprites)
        {
            // The texture variant follows the replacement's name, so refilling restores whichever
            // of the SD or HD atlases was last applied. Sprites with no replacement are skipped.
            if (sprite.atlas == null || sprite.atlas.replacement == null)
            {
                continue;
            }
            if (sprite.atlas.replacement.name.Contains("_HD"))
            {
                // The lookup uses the sprite atlas's own name, which is the reference name, not
                // the replacement's name.
                sprite.atlas.replacement.spriteMaterial.mainTexture = GetAtlasTexture(sprite.atlas.name, "_HD");
            }
            else
            {
                sprite.atlas.replacement.spriteMaterial.mainTexture = GetAtlasTexture(sprite.atlas.name, string.Empty);
            }
        }
    }

    /// <summary>
    /// Matches names exactly, unlike GetRefAtlas. It returns null when no entry matches or the
    /// texture is missing, so RefillTexture then leaves the texture empty.
    /// </summary>
    Texture2D GetAtlasTexture(string name, string AddPostFix)
    {
        foreach (UIAtlasInfo atlasInfo in RefAtlasInfos)
        {
            if (atlasInfo.referenceAtlases != null && atlasInfo.referenceAtlases.name.Equals(name))
            {
                return Resources.Load(atlasInfo.atlasPath+ AddPostFix, typeof(Texture2D)) as Texture2D;
            }
        }
        return null;
    }

    /// <summary>
    /// Has three outcomes. A matching entry whose asset loads returns that asset. A matching entry
    /// whose asset is missing returns defaultUIAtlas. No matching entry returns null.
    /// </summary>
    UIAtlas GetAtlas(string name, string additional_post_fix, UIAtlas defaultUIAtlas)
    {
        foreach (UIAtlasInfo atlasInfo in RefAtlasInfos)
        {
            if(atlasInfo == null)
                continue;

			if(atlasInfo.referenceAtlases == null)
				continue;

            if (atlasInfo.referenceAtlases.name.Equals(name))
            {
                // additional_post_fix is empty for SD and "_HD" for HD, appended to the bare path
                // without "Ref".
                UIAtlas atlas = Resources.Load(atlasInfo.atlasPath + additional_post_fix, typeof(UIAtlas)) as UIAtlas;
                if (atlas == null)
                {
                    return defaultUIAtlas;
                }
                return atlas;
            }
        }
        return null;
    }


    #region NGUI atlas new method
    /// <summary>
    /// Coroutine that waits until TextureResourceManager has loaded the texture for this device's
    /// path. Any phone type other than Phone640 or Phone750 falls through to path768.
    /// </summary>
    public IEnumerator LoadAtlas(string path640, string path750, string path768)
    {
        if (GOKHelper.GetAtlasPhoneType() == GOKHelper.PhoneType.Phone640)
        {
            // Yielding the started coroutine makes a caller that yields LoadAtlas wait until the
            // load has finished.
            yield return StartCoroutine(Singleton<TextureResourceManager>.Instance.LoadTexture(path640, null));
        }
        else if (GOKHelper.GetAtlasPhoneType() == GOKHelper.PhoneType.Phone750)
        {
            yield return StartCoroutine(Singleton<TextureResourceManager>.Instance.LoadTexture(path750, null));
        }
        else
        {
            yield return StartCoroutine(Singleton<TextureResourceManager>.Instance.LoadTexture(path768, null));
        }
    }

    /// <summary>
    /// Chooses the path by the same phone-type rule as LoadAtlas, so passing the same three paths
    /// unloads the texture that LoadAtlas loaded.
    /// </summary>
    public void UnloadAtlas(string path640, string path750, string path768)
    {
        if (GOKHelper.GetAtlasPhoneType() == GOKHelper.PhoneType.Phone640)
        {
            Singleton<TextureResourceManager>.Instance.UnloadTexture(path640, false);
        }
        else if (GOKHelper.GetAtlasPhoneType() == GOKHelper.PhoneType.Phone750)
        {
            Singleton<TextureResourceManager>.Instance.UnloadTexture(path750, false);
        }
        else
        {
            Singleton<TextureResourceManager>.Instance.UnloadTexture(path768, false);
        }
    }
    #endregion
}


/// <summary>
/// Pairs a Resources path with the reference atlas loaded for it; RefAtlasInfos creates one per
/// path.
/// </summary>
[System.Serializable]
public class UIAtlasInfo
{
    public string atlasPath;
    public UIAtlas referenceAtlases;
}

/// <summary>
/// Holds one texture's id, Resources path, priority, group, loaded texture and state. The strings
/// start empty, the numbers start at zero, and the texture starts as null.
/// </summary>
[System.Serializable]
public class TextureInfo
{
    public string textureId = string.Empty;
    public string texturePath = string.Empty;
    public int priority = 0;
    public int group = 0;
    public Texture2D texture = null;
    public TextureInfoState currentState;
}
