// Stand-in for 2D Toolkit's sprites and text meshes: they keep their colour, scale, sprite id,
// text and font, and draw nothing.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : Object
{
    public string[] spriteNames = new string[0];
}

public class tk2dBaseSprite : MonoBehaviour, IStandInState
{
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public int spriteId;
    public string spriteName;
    public tk2dSpriteCollectionData Collection;

    public void SetSprite(int newSpriteId) { spriteId = newSpriteId; spriteName = null; }
    public void SetSprite(string name)
    {
        spriteName = name;
        int i = Collection == null ? -1 : System.Array.IndexOf(Collection.spriteNames, name);
        if (i >= 0) spriteId = i;
    }
    public void SetSprite(tk2dSpriteCollectionData collection, string name) { Collection = collection; SetSprite(name); }
    public void SetSprite(tk2dSpriteCollectionData collection, int id) { Collection = collection; SetSprite(id); }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dFontData : Object { }

public class tk2dFont : MonoBehaviour, IStandInState
{
    public tk2dFontData data = new tk2dFontData();
}

public class tk2dTextMesh : MonoBehaviour, IStandInState
{
    public string text = "";
    public tk2dFontData font;
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public int maxChars = 16;
    /// <summary>Width of one character in world units when the string's bounds are estimated.</summary>
    public float characterWidth = 0.5f;

    /// <summary>
    /// Commit and ForceBuild do nothing here, unlike 2D Toolkit, whose versions rebuild the text
    /// mesh.
    /// </summary>
    public void Commit() { }
    public void ForceBuild() { }
    public Bounds GetEstimatedMeshBoundsForString(string s)
    {
        // Width is length × characterWidth × scale.x, not measured from font glyphs as 2D Toolkit
        // does.
        float w = (s ?? "").Length * characterWidth * scale.x;
        return new Bounds(transform.position, new Vector3(w, characterWidth * scale.y, 0));
    }
}
