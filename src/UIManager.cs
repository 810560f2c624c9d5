/*
 * Keeps one live GameObject per UIType under the scene's Canvas. It loads the prefab from
 * Resources on demand and destroys it on request. Construction deletes Canvas's existing children,
 * so a Canvas object must exist by then.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIManager {
    public Dictionary<UIType, GameObject> allUIDic = new Dictionary<UIType, GameObject>();
    Transform canvas;

    public UIManager() {
        canvas = GameObject.Find("Canvas").transform;
        for (int i = canvas.childCount - 1; i >= 0; i--) {
            UnityEngine.Object.Destroy(canvas.GetChild(i).gameObject);
        }
    }

    public GameObject GetSingleUI(UIType _uType) {

        // A destroyed Unity object compares equal to null, so a screen destroyed elsewhere is
        // reloaded rather than returned.
        if (!allUIDic.ContainsKey(_uType) || allUIDic[_uType] == null) {
            var thisUI = GameObject.Instantiate(Resources.Load(_uType.Path)) as GameObject;
            thisUI.transform.SetParent(canvas, false);
            allUIDic[_uType] = thisUI;
            return thisUI;
        }
        return allUIDic[_uType];
    }

    public void DestroyUI(UIType _uType) {
        // Unknown types are ignored, and stale null entries are only removed.
        if (!allUIDic.ContainsKey(_uType)) {
            return;
        }
        if (allUIDic[_uType] == null) {
            allUIDic.Remove(_uType);
            return;
        }
        UnityEngine.Object.Destroy(allUIDic[_uType]);
        allUIDic.Remove(_uType);
    }
}
