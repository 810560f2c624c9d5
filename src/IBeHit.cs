/// <summary>
/// A hoop the ball scores through: act1 gets the new local total, act2 the combo count.
/// </summary>
public interface IBeHit
{
    void CircleBeHit(System.Action<int> act1, System.Action<int> act2);
}
