/*
 * Declares IsDone, a completion check that callers can poll until it returns true.
 */
using UnityEngine;

public interface IYieldObject
{
    bool IsDone();
}
