/*
 * Once StartMove enables it, moves its transform linearly from the start to the end point over
 * time seconds, then snaps to the end, disables itself and fires the end callback once.
 */
using System;
using UnityEngine;

public class MovePosition: MonoBehaviour
{
    public Vector3 startPosition;
    public Vector3 endPosition;
    public float time;

    private float timer;
    private Action onMoveEnd;

    public void StartMove(Vector3 start, Vector3 end, Action onMoveEnd = null)
    {
        startPosition = start;
        endPosition = end;
        transform.position = start;
        timer = 0;
        enabled = true;
        this.onMoveEnd = onMoveEnd;
    }

    void Update()
    {
        timer += Time.deltaTime;

        if (timer < time)
        {
            // Example: with time 2 and timer 0.5, factor is 0.25. If time is 0 or less, the first
            // Update goes straight to the end branch.
            float factor = timer / time;
            Vector3 pos = Vector3.Lerp(startPosition, endPosition, factor);
            transform.position = pos;
        }
        else
        {
            transform.position = endPosition;
            timer = 0;
            enabled = false;

            if (onMoveEnd != null)
            {
                onMoveEnd();
                onMoveEnd = null;
            }
        }
    }
}
