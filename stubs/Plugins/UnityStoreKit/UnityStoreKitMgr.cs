// Stand-in for the StoreKit plug-in: GoToCommnet opens the App Store review page of the given app id.
using UnityEngine;

public class UnityStoreKitMgr
{
    static UnityStoreKitMgr instance;

    public static UnityStoreKitMgr Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new UnityStoreKitMgr();
            }
            return instance;
        }
    }

    public void GoToCommnet(string appId)
    {
        Application.OpenURL("https://apps.apple.com/app/id" + appId + "?action=write-review");
    }
}
