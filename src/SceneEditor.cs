/*
 * Holds editor-set grid dimensions and, after Init, the scene's energy spawns, four boundary
 * colliders and an inner rectangle inset from them. Init must run before the collision,
 * random-position and viewport queries, which read the colliders, bounds and camera it stores; it
 * runs once, and later calls return at once. OnDrawGizmos draws the cell grid in green and the
 * inner rectangle in red, which sits at the origin with zero size until Init has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneEditor : MonoBehaviour {

    public int mWidth;
    public int mHeight;
    /// <summary>
    /// Fixed conversion for mCellSizeInPixel; e.g. 128 px per cell is 1.28 world units.
    /// </summary>
    private float mPixelPerUnit = 100.0f;
    public Vector2 mCellSizeInPixel;
    public List<EnergySpawn> mEnergySpawns;

    private bool mIsInited = false;
    private BoxCollider2D mBoundLeft;
    private BoxCollider2D mBoundRight;
    private BoxCollider2D mBoundTop;
    private BoxCollider2D mBoundBottom;

    private float mXMin;
    private float mXMax;
    private float mYMin;
    private float mYMax;

    private Camera mCamera;

    public void Init()
    {
        if (mIsInited)
        {
            return;
        }

        Transform trans = transform.FindChild("energy_spawn");
        // This overload fills the given list, so mEnergySpawns must already exist when Init runs.
        trans.GetComponentsInChildren<EnergySpawn>(mEnergySpawns);

        Transform boundTrans = transform.FindChild("bounds");
        if (boundTrans == null)
        {
            LogMgr.Log(ClientLogType.Error, "bounds is null");
        }
        else
        {
            Transform left = boundTrans.FindChild("left");
            mBoundLeft = left.GetComponent<BoxCollider2D>();

            Transform right = boundTrans.FindChild("right");
            mBoundRight = right.GetComponent<BoxCollider2D>();

            Transform top = boundTrans.FindChild("top");
            mBoundTop = top.GetComponent<BoxCollider2D>();

            Transform bottom = boundTrans.FindChild("bottom");
            mBoundBottom = bottom.GetComponent<BoxCollider2D>();

            // Inner edge is the collider's position plus its scaled width plus a 1.3 margin; e.g.
            // left at x -20 with size.x 1 and scale.x 2 gives mXMin -16.7, and a mirrored right
            // wall at 20 gives mXMax 16.7.
            mXMin = left.localPosition.x + mBoundLeft.size.x * left.localScale.x + 1.3f;
            mXMax = right.localPosition.x - mBoundRight.size.x * right.localScale.x - 1.3f;

            // Y limits use the same inset from the bottom and top colliders, taken from their
            // size.x and localScale.x.
            mYMin = bottom.localPosition.y + mBoundBottom.size.x * bottom.localScale.x + 1.3f;
            mYMax = top.localPosition.y - mBoundTop.size.x * top.localScale.x - 1.3f;
        }

        // Cached for IsInViewPort, which depends on Init having set it.
        mCamera = Camera.main;
        
        mIsInited = true;
    }

    void OnDrawGizmos()
    {
        // Guards the loops below, whose step is the cell size; a zero step would never advance.
        if (Game.FloatEqual(mCellSizeInPixel.x, 0f, 0.01f) || Game.FloatEqual(mCellSizeInPixel.y, 0f, 0.01f))
        {
            LogMgr.Log(ClientLogType.Error, "mCellSizeInPixel过小");
            return;
        }

        Color old = Gizmos.color;

        Gizmos.color = Color.green;

        float cell_width = mCellSizeInPixel.x / mPixelPerUnit;
        float cell_height = mCellSizeInPixel.y / mPixelPerUnit;

        // Half extents of the grid: 10 cells of 1.28 units give 6.4.
        float width = mWidth * cell_width / 2.0f;
        float height = mHeight * cell_height / 2.0f;

        Vector3 A = new Vector3(-width, -height, 0);
        Vector3 B = new Vector3(width, -height, 0);
        Vector3 C = new Vector3(width, height, 0);
        Vector3 D = new Vector3(-width, height, 0);

        for (float x = -width; x < width; x += cell_width)
        {
            Vector3 a = new Vector3(x, -height, 0);
            Vector3 b = new Vector3(x, height, 0);
            Gizmos.DrawLine(a, b);
        }

        for (float y = -height; y < height; y += cell_height)
        {
            Vector3 a = new Vector3(-width, y, 0);
            Vector3 b = new Vector3(width, y, 0);
            Gizmos.DrawLine(a, b);
        }

        Gizmos.DrawLine(A, B);
        Gizmos.DrawLine(B, C);
        Gizmos.DrawLine(C, D);
        Gizmos.DrawLine(D, A);

        Gizmos.color = Color.red;
        Vector3 a1 = new Vector3(mXMin, mYMin, 0);
        Vector3 b1 = new Vector3(mXMax, mYMin, 0);
        Vector3 c1 = new Vector3(mXMax, mYMax, 0);
        Vector3 d1 = new Vector3(mXMin, mYMax, 0);
        Gizmos.DrawLine(a1, b1);
        Gizmos.DrawLine(b1, c1);
        Gizmos.DrawLine(c1, d1);
        Gizmos.DrawLine(d1, a1);

        Gizmos.color = old;
    }

    public bool IsCollideWithHorizontal(BoxCollider2D bx2d)
    {
        // Uses the colliders' contact state from physics, so it reports touching as of the last
        // physics step.
        return bx2d.IsTouching(mBoundTop) || bx2d.IsTouching(mBoundBottom);
    }

    public bool IsCollideWithVertical(BoxCollider2D bx2d)
    {
        return bx2d.IsTouching(mBoundLeft) || bx2d.IsTouching(mBoundRight);
    }

    public Vector2 RandomPosInScene()
    {
        // Random point inside the inner rectangle from Init; before Init both ranges are zero,
        // giving the origin.
        float x = UnityEngine.Random.Range(mXMin, mXMax);
        float y = UnityEngine.Random.Range(mYMin, mYMax);

        return new Vector2(x, y);
    }

    public bool IsInViewPort(Vector2 pos)
    {
        float vert = mCamera.orthographicSize;
        // Half view width is aspect times the orthographic half height, e.g. 1920x1080 with size 5
        // gives about 8.89; the 2-unit pad widens both halves.
        float horz = (float)Screen.width / Screen.height * vert;

        float xMax = horz + 2;
        float yMax = vert + 2;

        // Strict comparisons: a point exactly on the padded edge counts as outside.
        if (pos.x > mCamera.transform.position.x - xMax)
        {
            if (pos.x < mCamera.transform.position.x + xMax)
            {
                if (pos.y > mCamera.transform.position.y - yMax)
                {
                    if (pos.y < mCamera.transform.position.y + yMax)
                    {
                        return true;
                    }  
                }
            }
        }

        return false;
    }
}
