/*
 * Pooled star effect: after SetAct, it runs the removal action once, one second later, then
 * deactivates.
 */
using System;
using UnityEngine;

public class Star : MonoBehaviour {

    public Action removeSelf;

	public void SetAct(Action act)
    {
        removeSelf = act;
        Invoke("RemoveThis", 1f);
    }

    private void RemoveThis()
    {
        if (removeSelf != null)
        {
            removeSelf();
            removeSelf = null;
            gameObject.SetActive(false);
        }
    }

}
