/*
 * Exposes _notificationSchedules as its schedules and holds a public StringaTradotta array of
 * notifications.
 */
using CalveNor.Shared.Notifications;
using System.Collections.Generic;

namespace CalveNor.TwoPlayers.Views
{
    public class ObvaLixNotificationsView : NotificationsViewBase
    {
        public StringaTradotta[] notifications;

        private protected override IEnumerable<NotificationSchedule> notificationSchedules => _notificationSchedules;
    }
}
