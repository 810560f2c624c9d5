/*
 * Records which context each screen view was opened with and drives the views' enter and pause
 * hooks. The UIActive overloads get or create the view through UIManager and store its context in
 * two maps, keyed by screen name and by view. They then call OnEnter or OnPause, and the callback
 * overloads pass actions to the view after entering. ReConnectionUI pauses every registered view.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ContextManager  {
    public static ContextManager Instance { get { return Singleton<ContextManager>.Instance; } }

    public Dictionary<string, BaseContext> allUIDic= new Dictionary<string, BaseContext>();
    public Dictionary<BaseView, BaseContext> allBaseCon= new Dictionary<BaseView, BaseContext>();

    /// <summary>
    /// Enters or pauses thisBc's view, then enters nextBc when given, so one call can hide one
    /// screen and open another.
    /// </summary>
    public void UIActive(BaseContext thisBc, bool thisBCActive = true, BaseContext nextBc = null)
    {
        allUIDic[thisBc._UIType.Name] = thisBc;
        var view = Singleton<UIManager>.Instance.GetSingleUI(thisBc._UIType).GetComponent<BaseView>();
        allBaseCon[view] = thisBc;
        if (!thisBCActive)
        {
            view.OnPause(thisBc);
        }
        else
        {       
            view.OnEnter(thisBc);               
        }
        if (nextBc != null)
        {
            var nextView = Singleton<UIManager>.Instance.GetSingleUI(nextBc._UIType).GetComponent<BaseView>();
            allBaseCon[nextView] = nextBc;
            allUIDic[nextBc._UIType.Name] = nextBc;
            nextView.OnEnter(nextBc);
        }
    }
    
    /// <summary>
    /// The view must have been registered by an earlier UIActive call, or GetBaseContext throws
    /// KeyNotFoundException.
    /// </summary>
    public void UIActive(BaseView thisBv, bool thisBCActive = true, BaseContext nextBc = null)
    {

        if (!thisBCActive)
        {
            thisBv.OnPause(GetBaseContext(thisBv));
        }
        else
        {
            thisBv.OnEnter(GetBaseContext(thisBv));
        }

        if (nextBc != null)
        {
            var nextView = Singleton<UIManager>.Instance.GetSingleUI(nextBc._UIType).GetComponent<BaseView>();
            allBaseCon[nextView] = nextBc;
            allUIDic[nextBc._UIType.Name] = nextBc;
            nextView.OnEnter(nextBc);
        }
    }
    
    public void UIActive(BaseContext nextBc, Action act)
    {
        var nextView = Singleton<UIManager>.Instance.GetSingleUI(nextBc._UIType).GetComponent<BaseView>();
        allBaseCon[nextView] = nextBc;
        allUIDic[nextBc._UIType.Name] = nextBc;
        nextView.OnEnter(nextBc);
        // Callbacks are handed over after OnEnter, so they are not yet set while the view is
        // entering.
        nextView.Receive(act);
    }

    public void UIActive(BaseContext nextBc, Action[] allAct)
    {
        var nextView = Singleton<UIManager>.Instance.GetSingleUI(nextBc._UIType).GetComponent<BaseView>();
        allBaseCon[nextView] = nextBc;
        allUIDic[nextBc._UIType.Name] = nextBc;
        nextView.OnEnter(nextBc);
        nextView.Receive(allAct);
    }

    public BaseContext GetBaseContext(BaseView bv)
    {
        return allBaseCon[bv];
    }

    /// <summary>
    /// Entries are never removed from allBaseCon, so every view ever opened is paused. Because
    /// OnPause goes through GetSingleUI, a screen already destroyed by OnExit is re-created and
    /// then hidden.
    /// </summary>
    public void ReConnectionUI() {
        List<BaseView> views = new List<BaseView>();
        foreach (var item in allBaseCon.Keys) {
            views.Add(item);
        }

        for (int i = 0; i < views.Count; i++) {
            views[i].OnPause(allBaseCon[views[i]]);
        }
    }
}
