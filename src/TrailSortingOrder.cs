/*
 * On Start, puts this object's TrailRenderer on the "actor" sorting layer.
 */
using UnityEngine;

public class TrailSortingOrder : MonoBehaviour
{
    private void Start()
    {
        var trail = GetComponent<TrailRenderer>();
        trail.sortingLayerName = "actor";
    }
}
