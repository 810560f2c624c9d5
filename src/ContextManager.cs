using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Tracks which context opened each view, both by view name and by view component.
/// </summary>
public class ContextManager  {
    public static ContextManager Instance { get { return Singleton<ContextManager>.Instance; } }

    public Dictionary<string, BaseContext> allUIDic= new Dictionary<string, BaseContext>();
    public Dictionary<BaseView, BaseContext> allBaseCon= new Dictionary<BaseView, BaseContext>();

    /// <summary>
    /// Records and shows or pauses a view, then optionally opens a second one. Entries are
    /// overwritten, so reopening a view replaces its context.
    /// </summary>
    public void UIActive(BaseContext thisBc, bool thisBCActive = true, BaseContext nextBc = null)
    {
        allUIDic[thisBc._UIType.Name] = thisBc;
        var bse=Singleton<UIManager>.Instance.GetSingleUI(thisBc._UIType).GetComponent<BaseView>();
        allBaseCon[bse] = thisBc;
        if (!thisBCActive)
        {
            bse.OnPause(thisBc);
        }
        else
        {       
            bse.OnEnter(thisBc);               
        }
        if (nextBc != null)
        {
            var b=Singleton<UIManager>.Instance.GetSingleUI(nextBc._UIType).GetComponent<BaseView>();
            allBaseCon[b] = nextBc;
            allUIDic[nextBc._UIType.Name] = nextBc;
            b.OnEnter(nextBc);
        }
    }
    
    /// <summary>
    /// The view must have been opened through a context overload first, or GetBaseContext throws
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
            var cc= Singleton<UIManager>.Instance.GetSingleUI(nextBc._UIType).GetComponent<BaseView>();
            allBaseCon[cc] = nextBc;
            allUIDic[nextBc._UIType.Name] = nextBc;
            cc.OnEnter(nextBc);
        }
    }
    
    public void UIActive(BaseContext nextBc, Action act)
    {
        var b = Singleton<UIManager>.Instance.GetSingleUI(nextBc._UIType).GetComponent<BaseView>();
        allBaseCon[b] = nextBc;
        allUIDic[nextBc._UIType.Name] = nextBc;
        b.OnEnter(nextBc);
        b.Receive(act);
    }

    public void UIActive(BaseContext nextBc, Action[] allAct)
    {
        var b = Singleton<UIManager>.Instance.GetSingleUI(nextBc._UIType).GetComponent<BaseView>();
        allBaseCon[b] = nextBc;
        allUIDic[nextBc._UIType.Name] = nextBc;
        b.OnEnter(nextBc);
        b.Receive(allAct);
    }

    public BaseContext GetBaseContext(BaseView bv)
    {
        return allBaseCon[bv];
    }

    /// <summary>
    /// Keys are copied first so OnPause can alter the dictionary without breaking the enumeration.
    /// </summary>
    public void ReConnectionUI() {
        List<BaseView> LB = new List<BaseView>();
        foreach (var item in allBaseCon.Keys) {
            LB.Add(item);
        }

        for (int i = 0; i < LB.Count; i++) {
            LB[i].OnPause(allBaseCon[LB[i]]);
        }
    }
}
