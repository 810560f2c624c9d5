/*
 * A view type with no behaviour beyond what its BaseView base provides.
 */
using UnityEngine;

public class WaiteConnectTipPanelView : BaseView
{
    public WaiteConnectTipPanelView()
    {
    }
}
