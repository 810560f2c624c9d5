/*
 * Context for the room panel; it only passes its UI type to the base constructor.
 */
using UnityEngine;
using UnityEngine.UI;


public class RoomPanelContext : BaseContext
{
    public RoomPanelContext(UIType uType) : base(uType)
    {

    }
}
