/*
 * Slices a sprite into a cuts-by-cuts grid of sub-sprites that share its texture, and can lay
 * those pieces out as child objects under one container so they appear reassembled. NewData fills
 * Parts column by column, with x in the outer loop and y in the inner loop. TestBuild relies on
 * that order to recover each piece's grid cell from its list index.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteExlodeData
{
    /// <summary>
    /// The original pivot as a fraction of the sprite size; for example, a pivot of (64,64) on a
    /// 128x128 rect gives (0.5,0.5).
    /// </summary>
    public Vector2 pivotOffset;

    public float pixelsPerUnit;

    public float WorldWidth { get { return spriteWidth / pixelsPerUnit; } }
    public float WorldHeight { get { return spriteHeight / pixelsPerUnit; } }

    public List<Sprite> Parts = new List<Sprite>();

    /// <summary>
    /// cut sprite into chunks
    /// </summary>
    public int spriteCuts = 8;

    public float spriteWidth = 128;
    public float spriteHeight = 128;

    public static SpriteExlodeData NewData(Sprite original, int cuts = 8)
    {
        SpriteExlodeData newData = new SpriteExlodeData();
        newData.spriteCuts = cuts;

        // Piece size in pixels; for example, a 256-pixel-wide sprite with 8 cuts gives
        // 32-pixel-wide pieces, and sizes that don't divide evenly give fractional widths.
        newData.spriteWidth = original.rect.width / cuts;
        newData.spriteHeight = original.rect.height / cuts;

        newData.pixelsPerUnit = original.pixelsPerUnit;

        newData.pivotOffset = Vector2.zero;
        newData.pivotOffset.x = original.pivot.x / original.rect.width;
        newData.pivotOffset.y = original.pivot.y / original.rect.height;

        Rect spriteCutsInfo = Rect.zero;
        spriteCutsInfo.width = newData.spriteWidth;
        spriteCutsInfo.height = newData.spriteHeight;

        for (int x = 0; x < cuts; x++)
        {
            for (int y = 0; y < cuts; y++)
            {
                // Offsets start from textureRect, so a sprite packed in an atlas is cut from its
                // own region rather than from the texture origin.
                spriteCutsInfo.x = original.textureRect.x + newData.spriteWidth * x;
                spriteCutsInfo.y = original.textureRect.y + newData.spriteHeight * y;

                // Each piece gets a bottom-left pivot, so its transform position marks its
                // lower-left corner.
                Sprite tmpsprite = Sprite.Create(original.texture, spriteCutsInfo, Vector2.zero, newData.pixelsPerUnit);

                newData.Parts.Add(tmpsprite);
            }
        }

        return newData;
    }

    /// <summary>
    /// create group of sprites, 1 transform
    /// </summary>
    private void TestBuild(GameObject ExplodeTarget)
    {
        GameObject magicbox;

        float pieceWorldWidth = spriteWidth / pixelsPerUnit;

        Vector3 pos = ExplodeTarget.transform.position;

        magicbox = new GameObject("SubCont");
        magicbox.transform.parent = ExplodeTarget.transform;
        magicbox.transform.position = pos;
        magicbox.transform.localRotation = ExplodeTarget.transform.localRotation;
        magicbox.transform.localScale = ExplodeTarget.transform.localScale;

        for (int i = 0; i < Parts.Count; i++)
        {
            // Reverses NewData's ordering; with 8 cuts, index 19 gives x = 2 and y = 3.
            int x = i / spriteCuts;
            int y = i - (x * spriteCuts);

            GameObject go = new GameObject();

            go.transform.parent = magicbox.transform;

            // Sets the world position directly, one piece width per grid cell from the target, so
            // the container's rotation and scale don't change the spacing.
            go.transform.position = new Vector3((pos.x + x * pieceWorldWidth),
                                               (pos.y + y * pieceWorldWidth),
                                               (pos.z + 0 * pieceWorldWidth)
    );

            SpriteRenderer spriteRenderer = go.AddComponent<SpriteRenderer>();

            spriteRenderer.sprite = Parts[i];
        }
    }
}
