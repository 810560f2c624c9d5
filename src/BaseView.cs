/*
 * Base for UI screens. It stores callbacks handed in by ContextManager, and shows, hides or
 * destroys the screen object that UIManager keeps for the context's UIType.
 */
using UnityEngine;
using System;

public abstract class BaseView : MonoBehaviour {

    protected Action baseViewAct;
    protected Action[] allAct;
    protected string language = string.Empty;

    /// <summary>
    /// A null action is ignored, so an earlier callback stays in place.
    /// </summary>
    public virtual void Receive(Action _act)
    {
        if (_act != null)
        {
            baseViewAct = _act;
        }
    }

    public virtual void Receive(params Action[] _allAct)
    {
        allAct = _allAct;
    }

    public virtual void OnEnter(BaseContext bc)
    {
        // GetSingleUI instantiates the prefab when no live instance exists, so entering can also
        // create the screen.
        Singleton<UIManager>.Instance.GetSingleUI(bc._UIType).gameObject.SetActive(true);
        Debug.Log("1OnEnter"+bc._UIType.Name);

    }

    public virtual void OnPause(BaseContext bc)
    {

        Singleton<UIManager>.Instance.GetSingleUI(bc._UIType).gameObject.SetActive(false);
        Debug.Log("2OnPause" + bc._UIType.Name);
    }

    public virtual void OnExit(BaseContext bc)
    {
        // Destroys the screen object and drops it from UIManager, so the next GetSingleUI loads a
        // fresh copy.
        Singleton<UIManager>.Instance.DestroyUI(bc._UIType);
        Debug.Log("4OnExit");
    }

}
