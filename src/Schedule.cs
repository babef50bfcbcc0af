/*
 * Each frame passes Time.deltaTime to every callback added by RegisterUpdate. The delegate is
 * static, so all Schedule instances share it.
 */
using UnityEngine;
using System;

/** 游戏逻辑主循环，相关需要执行的函数添加到MultiDelegate中 */
public class Schedule : MonoBehaviour {

    static Action<float> mUpdateAction;
    public void RegisterUpdate(Action<float> action) {
        mUpdateAction += action;
    }

    void Update() {

        if (mUpdateAction != null) {
            mUpdateAction(Time.deltaTime);
        }
    }
}
