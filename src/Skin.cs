public class Skin
{
    /// <summary>
    /// 大类型 1 小球 2 板子 3翅膀
    /// </summary>
    public int id;
    /// <summary>
    /// 图片1
    /// </summary>
    public string iconName1;
    /// <summary>
    /// 图片2
    /// </summary>
    public string iconName2;
    /// <summary>
    /// 选项是被使用ball  wing  circle
    /// </summary>
    public string itemType;
    public string str1;
    /// <summary>
    /// 未解锁条件达成数量
    /// </summary>
    public int targetCount;
    public string str2;
    /// <summary>
    /// 未解锁条件
    /// </summary>
    public string conditionType;

    /// <summary>
    /// 达成数量
    /// </summary>
    public int alreadyCount;

    /// <summary>
    /// 解锁
    /// </summary>
    public bool isUnLock;
    /// <summary>
    /// 使用过
    /// </summary>
    public bool isOn;

    /// <summary>
    /// Refreshes alreadyCount from the live game stats matching conditionType.
    /// </summary>
    public int GetalreadyCount()
    {

        // With no condition type the stored alreadyCount is returned unchanged.
        if (!string.IsNullOrEmpty(conditionType))
        {
            // An unrecognised condition type sets the count to 0.
            alreadyCount = conditionType == "highestScore" ? BasketBallGame.instance.LocalHigestScore : conditionType == "hollowCountInOnce" ? BasketBallGame.instance.mySet.hollowCountInOnce : conditionType == "alreadyLv" ? BasketBallGame.instance.mySet.alReadyUnLockLv.Count : conditionType == "hollowContinuousCountInOnce" ? BasketBallGame.instance.mySet.hollowContinuousCountInOnce : conditionType == "endlessModeTimes" ? BasketBallGame.instance.mySet.endlessModeTimes : 0;
        }
        return alreadyCount;
    }

}
