/// <summary>
/// Receives the Java side's ad answers that UnityRecive.AndroidToUnity hands on.
/// </summary>
public interface IAndroidReceive
{
    void AndroidReceive(AndroidReceiveData androidReceiveData);
}
