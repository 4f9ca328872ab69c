/*
 * Compile-time constants for push notification setup: a Google sender ID, a notification hub
 * connection string and the hub name.
 */
namespace PrinoTec.App.Helpers
{
    public class ApiKeys
    {
        public const string GoogleSenderId = "YOUR_GOOGLE_SENDER_ID";

        public const string ListenConnectionString =
            "Endpoint=sb://notifications-namespace.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=YOUR_SHARED_ACCESS_KEY";

        public const string NotificationHubName = "notifications-hub";
    }
}
