/*
 * Destroys its game object whenever OnDestroyAnimation is called.
 */
using UnityEngine;

/** 销毁自身动画播放完成后销毁该节点 */
public class DestroyOnEnd : MonoBehaviour {

    public void OnDestroyAnimation() {
        Destroy(this.gameObject);
    }
}
