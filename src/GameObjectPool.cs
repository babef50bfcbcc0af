/*
 * Reuses MonoBehaviour instances of one component type through a static stack shared by every
 * prefab of that type. Recycle calls OnRecycle, deactivates the object and pushes it. Get pops
 * without reactivating, so callers must call SetActive(true) themselves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 对象池最终为了提高效率。
// 和ResourceManager中负责同样资源有所不同
// 对象池是要求做到非常高频率的调用获取GameObject,然后回收GameObject
// 比如开火就是一个非常高频率的事情，会产生大量的子弹（即Instantiate）,然后GC,为此用对象池解决
public class GameObjectPool<T> where T : MonoBehaviour,Iretrievable {
    private static Stack<T> stack = new Stack<T>();

    public GameObjectPool() {
    }

    public static T Get(T prefab) {
        // An object destroyed since it was recycled, as a scene load does, is dropped.
        while (stack.Count > 0) {
            T ob = stack.Pop();
            if (ob != null) {
                return ob;
            }
        }
        return Object.Instantiate(prefab);
    }

    public static void Recycle(T ob) {
        ob.OnRecycle();
        ob.gameObject.SetActive(false);
        stack.Push(ob);
    }
}
