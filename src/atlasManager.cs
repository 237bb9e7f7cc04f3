/*
 * Loads two sprite atlases from Resources when the singleton wakes and hands out sprites, or their
 * textures, by name. Each lookup reloads its atlas first if the field is still null, so lookups
 * also work before OnAwake has run.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class atlasManager : UniqueObject<atlasManager>
{
    public SpriteAtlas atlas;
    public SpriteAtlas atlasRGB;

    protected override void OnAwake()
    {
        atlas = Resources.Load<SpriteAtlas>("ResourceAtlas");
        atlasRGB = Resources.Load<SpriteAtlas>("ResourceAtlasRGB");
    }

    public Sprite LoadSpriteFromAtlas(string fname)
    {
        if (atlas == null)
        {
            atlas = Resources.Load<SpriteAtlas>("ResourceAtlas");
        }

        return atlas.GetSprite(fname);
    }

    public Texture LoadTextureFromAtlas(string fname)
    {
        if (atlas == null)
        {
            atlas = Resources.Load<SpriteAtlas>("ResourceAtlas");
        }

        // GetSprite returns null for a name that is not in the atlas, so an unknown name throws
        // here instead of returning null.
        return atlas.GetSprite(fname).texture;
    }

    public Sprite LoadMemorySpriteFromAtlas(string fname)
    {
        if (atlasRGB == null)
        {
            atlasRGB = Resources.Load<SpriteAtlas>("ResourceAtlasRGB");
        }

        return atlasRGB.GetSprite(fname);
    }
}
