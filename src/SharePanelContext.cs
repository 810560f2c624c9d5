/*
 * Context for the share panel, passing its UI type to BaseContext.
 */
using UnityEngine;
using UnityEngine.UI;
using IxvaTra;
using IxvaTra.Network;

public class SharePanelContext : BaseContext
{
    public SharePanelContext(UIType uType)
        : base(uType)
    {
    }
}
