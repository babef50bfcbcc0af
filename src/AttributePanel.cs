/*
 * Holds sword speed-up tuning values and publishes this component through a static reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttributePanel : MonoBehaviour
{
    // 单例实例
    public static AttributePanel instance = null;

    public float swordSpeedUpScale;
    public int swordSpeedUpCostEnergy;
    public float swordSpeedUpTime;

    void Awake()
    {
        // Each Awake overwrites this, so it stays null until one runs.
        instance = this;
    }
}
