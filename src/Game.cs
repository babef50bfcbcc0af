/*
 * Static helpers for unique names, 2D positions, a 0–360 angle, tolerant float equality, rich-text
 * colour tags and a relive ink cost.
 */
using UnityEngine;

public class Game {
    static long sSeqNum = 100000;

    static public string GetUniqueName(string prefix) {
        return string.Format("{0}_{1}", prefix, sSeqNum++);
    }

    static public Vector3 MakePos(float x, float y) {
        return new Vector3(x, y, 0.0f);
    }

    // sword 默认朝向是向上的y轴
    public static float CalcAngle(Vector2 from, Vector2 to) {
        Vector3 normal = Vector3.Cross(from, to);
        float angle = Vector2.Angle(from, to);
        // Cross z is from.x*to.y - from.y*to.x. From (0,1) to (1,0) this gives -1, so 90 becomes
        // 270.
        return normal.z > 0.0f ? angle : 360.0f - angle;
    }

    // 浮点数相等比较
    public static bool FloatEqual(float a, float b, float precision = 0.01f) {
        return Mathf.Abs(a - b) < precision;
    }

    public static string ColorFormat(string content, string color) {
        return string.Format("<color={0}>{1}</color>", color, content);
    }

    public static int CalcInkCost(int reliveTimes) {
        // Doubles per relive: 0 gives 5, 3 gives 40.
        return (int)(Mathf.Pow(2, reliveTimes) * 5);
    }

}
