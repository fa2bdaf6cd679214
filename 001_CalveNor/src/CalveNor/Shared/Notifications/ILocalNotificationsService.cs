/*
 * Declares a local notification service. permissionGranted and AskForPermission cover permission.
 * CreateNotification takes a NotificationDescriptor, a title, a text and a delay in seconds.
 * GetNotificationDescriptorOnEnterGame returns a descriptor when the game is entered. The clear
 * and cancel calls act on all notifications at once.
 */
namespace CalveNor.Shared.Notifications
{
    [Il2CppDummyDll.Token(Token = "0x200032C")]
    public interface ILocalNotificationsService
    {
        [Il2CppDummyDll.Token(Token = "0x170001F4")]
        bool permissionGranted { [Il2CppDummyDll.Token(Token = "0x600137D")] get; }

        [Il2CppDummyDll.Token(Token = "0x600137E")]
        void AskForPermission();

        [Il2CppDummyDll.Token(Token = "0x600137F")]
        void CreateNotification(NotificationDescriptor notificationDescriptor, string title, string text, int delaySeconds);

        [Il2CppDummyDll.Token(Token = "0x6001380")]
        NotificationDescriptor GetNotificationDescriptorOnEnterGame();

        [Il2CppDummyDll.Token(Token = "0x6001381")]
        void ClearAllNotifications();

        [Il2CppDummyDll.Token(Token = "0x6001382")]
        void CancelAllNotifications();
    }
}
