/*
 * Tags a window GameObject with its WindowType; WindowBase requires this component.
 */
using UnityEngine;

public class UIWindowInfo : MonoBehaviour
{
    public WindowType wndType;
}
