/// <summary>
/// Distinguishes two kinds of share, Invited (0) and Score (1).
/// </summary>
public enum ShareType
{
    Invited,
    Score,
}
