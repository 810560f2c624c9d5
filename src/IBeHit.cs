/// <summary>
/// A hoop the ball scores through: onScoreChanged gets the new local total, onCombo the combo count.
/// </summary>
public interface IBeHit
{
    void CircleBeHit(System.Action<int> onScoreChanged, System.Action<int> onCombo);
}
