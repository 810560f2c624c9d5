/*
 * Wraps one Skin and loads its sprites from Resources under Texture/Skin when it is constructed.
 * LoadSkin skips null or empty icon names, so a skin with one icon gets a one-element array, and a
 * resource that is not found adds a null entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class MySkinHelper
{
    public Transform thisTrans;
    public Skin mySkin;
    public Sprite[] mySprit;
    public SkinPrefab skinPrefab;

    public MySkinHelper(Skin _skin)
    {
        mySkin = _skin;
        Set();
    }

    private void Set()
    {
        mySprit = LoadSkin(mySkin.iconName1, mySkin.iconName2);
    }

    Sprite[] LoadSkin(params string[] patchs)
    {
        List<Sprite> spriteList = new List<Sprite>();
        for (int i = 0; i < patchs.Length; i++)
        {
            if (string.IsNullOrEmpty(patchs[i]))
            {
                continue;
            }
            spriteList.Add(Resources.Load<Sprite>("Texture/Skin/" + patchs[i]));
        }
        return spriteList.ToArray();
    }
}
