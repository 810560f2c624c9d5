/// <summary>
/// A single Handle callback through which implementers receive NotificationData.
/// </summary>
public interface INotificationListener
{
    void Handle(NotificationData data);
}
