/*
 * Name-keyed object pool. Each name must be registered in allObjPropertyDic before use, because
 * push and pop only log an error for unknown names. GameObjectPop reuses an idle instance or
 * clones the prefab, then renames it to the entry's name. This matters because Instantiate appends
 * (Clone) to the name, and GameObjectPush looks up by obj.name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StackManager
{

    //因为是名字来找的，所以名字必须设置前后统一
    //      管理字典
    public static Dictionary<string, ObjProperty> allObjPropertyDic = new Dictionary<string, ObjProperty>();

    /// <summary>
    /// The object is stored as it is, without being deactivated; an object with an unregistered
    /// name is left out of every pool.
    /// </summary>
    public static void GameObjectPush(GameObject obj)
    {
        string str = obj.name;

        if (allObjPropertyDic.ContainsKey(str))
        {
            allObjPropertyDic[str].ObjStack.Push(obj);
        }
        else
        {
            Debug.LogError("Not added to the dictionary");
        }

    }


    /// <summary>
    /// 取出游戏对象
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
	public static GameObject GameObjectPop(string str)
    {
        GameObject tempObj = null;
        //判断是否在字典中
        if (allObjPropertyDic.ContainsKey(str) && allObjPropertyDic[str] != null)
        {

            //判断里面是否还有对象 有就拿 没有就构造
            if (allObjPropertyDic[str].ObjStack.Count > 0)
            {
                // Peek followed by Pop removes and returns the top instance.
                tempObj = allObjPropertyDic[str].ObjStack.Peek();
                allObjPropertyDic[str].ObjStack.Pop();
            }
            else
            {
                tempObj = UnityEngine.Object.Instantiate(allObjPropertyDic[str].prefab);
            }
        }
        else
        {
            Debug.LogError("Not added to the dictionary");
            // Unknown names return null, so callers must check the result.
            return null;
        }
        tempObj.name = allObjPropertyDic[str].name;
        return tempObj;
    }

}
