/*
 * Reinitialises the shared cursor with a chosen array entry, ignoring bad indices and empty slots.
 */
using WelviTor;
using UnityEngine;

public class SwapCursor : MonoBehaviour
{
    public CursorPref[] _cursors; // array of cursors

    public void Swap(int index)
    {
        if(_cursors != null && index >= 0 && index < _cursors.Length && _cursors[index])
            Service<MVCursor>.Instance.ReInitialise(_cursors[index]);
    }
}
