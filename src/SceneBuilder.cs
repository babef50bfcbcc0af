/*
 * Lays out a width-by-height grid of sprite tiles centred on the parent's origin and stores the
 * resulting half extents, plus camera-centre limits, in the static mSceneInfo. Build runs on
 * Awake, can be called again, and destroys earlier tiles first. OnDrawGizmos draws the scene edge
 * in red and the limits in cyan once mSceneInfo exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneBuilder : MonoBehaviour
{
    public int width;
    public int height;
    public Transform sceneTileTrans;
    public GameObject mGoTileUnit;
    public Sprite mSkin;

    /// <summary>
    /// Static, so every SceneBuilder shares it and the last Build overwrites it.
    /// </summary>
    public static SceneInfo mSceneInfo;

    private List<GameObject> mGoTiles = new List<GameObject>();

    private void Awake()
    {
        Build();
    }

    public void Build()
    {
        // Destroy is deferred to the end of the frame, so old tiles still exist until then but are
        // no longer tracked.
        for (int i = 0; i < mGoTiles.Count; i++)
        {
            Destroy(mGoTiles[i]);
        }

        mGoTiles.Clear();
        

        float pixelPerUnit = mSkin.pixelsPerUnit;
        // Tile size in world units, e.g. a 200x100 px sprite at 100 pixels per unit gives 2x1.
        float tileWidth = mSkin.rect.width / pixelPerUnit;
        float tileHeight = mSkin.rect.height / pixelPerUnit;

        // SceneInfo takes half extents: width 10 and height 6 with 2x1 tiles give 10 and 3; its
        // constructor reads Camera.main.
        mSceneInfo = new SceneInfo(width / 2.0f * tileWidth, height / 2.0f * tileHeight);

        Vector3 moveVec = new Vector3(-mSceneInfo.mWidth, -mSceneInfo.mHeight);
        for (int j = 0; j < height; j++)
        {
            for (int i = 0; i < width; i++)
            {
                GameObject bg = Instantiate(mGoTileUnit);
                bg.name = string.Format("cell({0}, {1})", i, j);
                SpriteRenderer sr = bg.GetComponent<SpriteRenderer>();
                sr.sprite = mSkin;

                bg.transform.SetParent(sceneTileTrans, false);
                // Offsetting by minus the half extents plus half a tile centres the grid: with the
                // numbers above, cell(0, 0) sits at (-9, -2.5).
                bg.transform.localPosition = moveVec + new Vector3(tileWidth * i + tileWidth / 2.0f, tileHeight * j + tileHeight / 2.0f);

                mGoTiles.Add(bg);
            }
        }
    }

    void OnDrawGizmos()
    {
        if (mSceneInfo == null)
        {
            return;
        }

        Color old = Gizmos.color;

        Gizmos.color = Color.red;

        Vector3 A = new Vector3(-mSceneInfo.mWidth, -mSceneInfo.mHeight, 0.0f);
        Vector3 B = new Vector3(mSceneInfo.mWidth, -mSceneInfo.mHeight, 0.0f);
        Vector3 C = new Vector3(mSceneInfo.mWidth, mSceneInfo.mHeight, 0.0f);
        Vector3 D = new Vector3(-mSceneInfo.mWidth, mSceneInfo.mHeight, 0.0f);
        Gizmos.DrawLine(A, B);
        Gizmos.DrawLine(B, C);
        Gizmos.DrawLine(C, D);
        Gizmos.DrawLine(D, A);

        Vector3 a = new Vector3(mSceneInfo.mXMin, mSceneInfo.mYMin, 0);
        Vector3 b = new Vector3(mSceneInfo.mXMax, mSceneInfo.mYMin, 0);
        Vector3 c = new Vector3(mSceneInfo.mXMax, mSceneInfo.mYMax, 0);
        Vector3 d = new Vector3(mSceneInfo.mXMin, mSceneInfo.mYMax, 0);
        Gizmos.color = Color.cyan;
        Gizmos.DrawLine(a, b);
        Gizmos.DrawLine(b, c);
        Gizmos.DrawLine(c, d);
        Gizmos.DrawLine(d, a);

        Gizmos.color = old;
    }
}
