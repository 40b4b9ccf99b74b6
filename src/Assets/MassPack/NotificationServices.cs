// The push notification plugins' availability flags; the plugins themselves are device-only.
namespace AndroidPushNotification
{
    /// <summary>
    /// Plain static flags; they read false until other code sets them.
    /// </summary>
    public static class NotificationServices { public static bool isGooglePlayAvailable_; }
}

namespace AmazonPushNotification
{
    public static class NotificationServices { public static bool isAmazonGameCircleAvailable_; }
}
