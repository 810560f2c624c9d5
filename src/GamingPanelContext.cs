/*
 * Gaming panel context that only passes its UI type to BaseContext.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamingPanelContext : BaseContext
{
    public GamingPanelContext(UIType uType) : base(uType)
    {

    }
}
