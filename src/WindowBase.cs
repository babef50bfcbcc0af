/*
 * Base class for windows. Opening activates the object, marks it open, stores the biz and hooks
 * OnBackgroundClick to a WndBgCtrl found among its children; closing reverses each of these steps.
 * Subclasses override the hooks and call the base versions.
 */
using UnityEngine;

[RequireComponent(typeof(UIWindowInfo))]
public class WindowBase : MonoBehaviour
{
    private WindowBiz biz = null;

    private bool isOpen = false;
    public bool IsOpen
    {
        get { return isOpen; }
    }

    private WndBgCtrl wndBgCtrl;

    public virtual void OnWndOpen(WindowBiz biz)
    {
        gameObject.SetActive(true);
        isOpen = true;
        this.biz = biz;

        // Looked up on every open, and close unsubscribes from that same instance, so handlers do
        // not stack across reopenings.
        wndBgCtrl = transform.GetComponentInChildren<WndBgCtrl>();
        if (wndBgCtrl != null)
        {
            wndBgCtrl.onBackgroundClick += OnBackgroundClick;
        }
    }

    public virtual void OnWndClose()
    {
        if (biz != null)
        {
            biz = null;
        }
        gameObject.SetActive(false);
        isOpen = false;

        if (wndBgCtrl != null)
        {
            wndBgCtrl.onBackgroundClick -= OnBackgroundClick;
        }
    }

    public virtual void OnBackgroundClick()
    {
    }
}
