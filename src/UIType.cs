/*
 * Names each UI screen by its Resources prefab path. Name is the text after the last slash, so
 * "prefabs/UIViews/StartPanel" gives "StartPanel".
 */
using UnityEngine;

public class UIType {

    public string Path
    {
        get;private set;
    }

    public string Name
    {
        get;private set;
    }

    /// <summary>
    /// UIType does not override equality, so UIManager matches keys by reference. Use the static
    /// fields below rather than new instances.
    /// </summary>
    public UIType(string _path)
    {
        Path = _path;
        Name = Path.Substring(Path.LastIndexOf('/')+1);
    }
    
    /// <summary>
    /// Chosen once, at UIType's first use, from exportIsSingle. BasketBallGame.instance must exist
    /// then, and later changes to the flag are not seen.
    /// </summary>
    public static readonly  UIType LoginPanel = new UIType( "prefabs/UIViews/" + 
        (!BasketBallGame.instance.exportIsSingle?"LoginPanelMulti":"LoginPanel" ));
    public static readonly UIType StartPanel = new UIType( "prefabs/UIViews/StartPanel");
    public static readonly UIType RoomPanel = new UIType( "prefabs/UIViews/RoomPanel");
    public static readonly UIType SharePanel = new UIType( "prefabs/UIViews/SharePanel");
    public static readonly UIType GamingPanel = new UIType( "prefabs/UIViews/GamingPanel");
    public static readonly UIType RankingListPanel = new UIType( "prefabs/UIViews/RankingListPanel");
    public static readonly UIType BreakLinePanel = new UIType( "prefabs/UIViews/BreakLinePanel");
    public static readonly UIType WaiteConnectTip = new UIType( "prefabs/UIViews/WaiteConnectTip");
    public static readonly UIType AcquireNewSkinTips = new UIType( "prefabs/UIViews/AcquireNewSkinTips");
    public static readonly UIType AdsPanel = new UIType( "prefabs/UIViews/AdsPanel");
    
}
