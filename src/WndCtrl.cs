/*
 * Contract for child controls whose OnWndOpen and OnWndClose the owning window must call from its
 * own open and close.
 */
using UnityEngine;

/// <summary>
/// 监听wnd打开和关闭
/// </summary>
public abstract class WndCtrl : MonoBehaviour
{
    public abstract void OnWndOpen();

    public abstract void OnWndClose();
}
