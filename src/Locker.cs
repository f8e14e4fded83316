/*
 * Base for UI parts with a locked state: setting IsLock calls Lock or UnLock before storing the
 * value, even when the value is unchanged.
 */
using UnityEngine;

public abstract class Locker : MonoBehaviour
{
    [SerializeField]
    protected bool isLock = true;
    public bool IsLock
    {
        get
        {
            return isLock;
        }
        set
        {
            if (value)
                Lock();
            else
                UnLock();
            isLock = value;
        }
    }

    public abstract void Lock();
    public abstract void UnLock();
}
