/// <summary>
/// Level settings from the level config file; the numbers are doubles as parsed from JSON.
/// </summary>
public class SingleLvConfig
{
    public int lv;                     //等级

    public double deathLineUp;         //死亡线

    public double deathLineDown;       //死亡线

    public double gravityValue;        //重力

    public double ballForce;           //弹力

    public double horizontalSpeed;     //小球水平移动速度

    public bool isUnLocking;           //是否解锁

    public int targetCount;            //目标数量

    public int alReadyCount;            //已完成数量

    public string str;
}
