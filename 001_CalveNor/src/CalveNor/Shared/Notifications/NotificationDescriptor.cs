namespace CalveNor.Shared.Notifications
{
    /// <summary>
    /// Describes a local notification to the service that schedules it.
    /// </summary>
    public class NotificationDescriptor
    {
    }
}
