/// <summary>
/// Level settings from the level config file.
/// </summary>
public class SingleLvConfig
{
    public int lv;                     //等级

    public float deathLineUp;          //死亡线

    public float deathLineDown;        //死亡线

    public float gravityValue;         //重力

    public float ballForce;            //弹力

    public float horizontalSpeed;      //小球水平移动速度

    public bool isUnLocking;           //是否解锁

    public int targetCount;            //目标数量

    public int alReadyCount;            //已完成数量

    public string str;
}
