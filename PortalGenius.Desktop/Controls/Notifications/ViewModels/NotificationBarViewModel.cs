/*
 * Holds the notification list and the selected item for the bar. The clear command removes a
 * notification from the collection, and the collection's change events let the bound list update.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;

using System.Collections.ObjectModel;

using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.Notifications.ViewModels
{
    internal class NotificationBarViewModel : MvxViewModel
    {
        private Notification _notification;
        private ObservableCollection<Notification> _notifications;

        public MvxCommand<Notification> ClearNotificationCommand { get; }

        public NotificationBarViewModel()
        {
            ClearNotificationCommand = new MvxCommand<Notification>(ClearNotification);
        }

        /// <summary>
        /// Throws if Notifications has not been assigned yet; removing an item that is not in the
        /// list does nothing.
        /// </summary>
        private void ClearNotification(Notification obj)
        {
            Notifications.Remove(obj);
        }

        public Notification SelectedNotification { get => _notification; set => SetProperty(ref _notification, value); }
        public ObservableCollection<Notification> Notifications { get => _notifications; set => SetProperty(ref _notifications, value); }
    }
}
