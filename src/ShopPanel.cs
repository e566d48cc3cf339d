/*
 * Base for shop pages that get open and close calls on enable and disable.
 */
using UnityEngine;

public abstract class ShopPanel : MonoBehaviour
{
    protected bool initialized;

    public abstract void Initialize();

    public virtual void OnOpen() { }

    public virtual void OnClose() { }

    void OnEnable()
    {
        // Before Initialize sets initialized, enabling or disabling calls neither.
        if (initialized)
        {
            OnOpen();
        }
    }

    void OnDisable()
    {
        if (initialized)
        {
            OnClose();
        }
    }
}
