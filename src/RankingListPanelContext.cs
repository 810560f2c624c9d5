/*
 * Context for the ranking panel; it only passes its UI type to the base constructor.
 */
using UnityEngine;
using UnityEngine.UI;


public class RankingListPanelContext : BaseContext
{
    public RankingListPanelContext(UIType uType) : base(uType)
    {

    }
}
