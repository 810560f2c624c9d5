/// <summary>
/// Holds one shared instance per type; Instance stays null until CreatInstance, which also reaches
/// non-public constructors.
/// </summary>
public static class Singleton<T> where T:class
{
    private static T instance;
    public static T Instance { get { return instance; } }
    public static void CreatInstance()
    {
        instance = (T)System.Activator.CreateInstance(typeof(T), true);
    }
    public static void DesTorySelf()
    {
        instance = null;
    }
}
