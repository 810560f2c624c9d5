/*
 * Pairs a UI screen type with a context, fixed at construction.
 */
using UnityEngine;

public class BaseContext {
    public UIType _UIType
    {
        get;private set;
    }

    public BaseContext(UIType uType)
    {
        _UIType = uType;
    }
}
