/*
 * Payload for the tips window: the text and, from the three-argument constructor only, start and
 * end positions flagged by positionRequire.
 */
using UnityEngine;

public class TipsWndBiz : WindowBiz {

    public string content;

    public Vector3 startPos;
    public Vector3 endPos;
    public bool positionRequire;

    public TipsWndBiz(string content)
    {
        this.content = content;
        this.startPos = Vector3.zero;
        this.endPos = Vector3.zero;
        this.positionRequire = false;
    }

    public TipsWndBiz(string content, Vector3 startPos, Vector3 endPos)
    {
        this.content = content;
        this.startPos = startPos;
        this.endPos = endPos;
        this.positionRequire = true;
    }
}
