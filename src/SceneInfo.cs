/*
 * Stores a scene's half extents and the range the main camera's centre can take while its
 * orthographic view stays inside them, and tests or samples points against that range.
 */
using UnityEngine;

public class SceneInfo
{
    public float mWidth;
    public float mHeight;

    public float mXMin;
    public float mXMax;
    public float mYMin;
    public float mYMax;

    public SceneInfo(float width, float height)
    {
        mWidth = width;
        mHeight = height;

        Camera camera = Camera.main;
        float vert = camera.orthographicSize;
        // E.g. half width 10 and orthographic size 3 at 16:9 give horz about 5.33, so mXMin -4.67
        // and mXMax 4.67; a view wider than the scene makes min exceed max.
        float horz = vert * ((float)Screen.width / Screen.height);

        mXMin = -mWidth + horz;
        mXMax = mWidth - horz;

        mYMin = -mHeight + vert;
        mYMax = mHeight - vert;
    }

    public bool InFieldOfView(Vector3 pos)
    {
        if (InFieldOfViewX(pos.x) && InFieldOfViewY(pos.y))
        {
            return true;
        }

        return false;

    }

    public bool InFieldOfViewX(float posX)
    {
        if (posX > mXMin && posX < mXMax)
        {
            return true;
        }

        return false;
    }

    public bool InFieldOfViewY(float posY)
    {
        if (posY > mYMin && posY < mYMax)
        {
            return true;
        }

        return false;
    }

    public Vector2 RandomPosInScene()
    {
        float x = UnityEngine.Random.Range(mXMin, mXMax);
        float y = UnityEngine.Random.Range(mYMin, mYMax);

        return new Vector2(x, y);
    }
}
