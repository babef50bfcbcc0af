/*
 * Energy pickup that keeps its table row and the spawner that made it, and hands itself back to
 * that spawner when picked up.
 */
using UnityEngine;

/** 能量道具 */
public class EnergyGameObject : MonoBehaviour {

    public CsvEnergy mBindEnergy;

    EnergySpawn mOwner;

    /** 于配表数据绑定 */
    public void Init(CsvEnergy csvEnergy, EnergySpawn owner) {
        mBindEnergy = csvEnergy;
        mOwner = owner;
    }

    /** 拾取 */
    public void PickUp() {
        // Init must run first, or mOwner is null.
        mOwner.PickUp(this);
    }
}
