/*
 * Keeps one static list of spare instances per T. Get takes the last recycled one or creates a new
 * T, and Recycle calls OnRecycle before storing the instance.
 */
using System.Collections.Generic;

public class ObjectPool<T> where T : IRecyclable ,new()
{
    static List<T> objectList = new List<T>();

    public static T Get()
    {
        if (objectList.Count > 0)
        {
            T t = objectList[objectList.Count - 1];
            objectList.Remove(t);
            return t;
        }
        return new T();
    }

    public static void Recycle(T instance){
        //回收时调用instance.OnRecycle()
        instance.OnRecycle();
        objectList.Add(instance);
    }
}
