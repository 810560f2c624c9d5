/*
 * One pool entry for StackManager: its name, the prefab to clone and a stack of idle instances.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjProperty
{

    public string name;
    public GameObject prefab;
    public Stack<GameObject> ObjStack;

    public ObjProperty(string _name, GameObject _prefab)
    {

        name = _name;
        prefab = _prefab;
        ObjStack = new Stack<GameObject>();
    }
}
