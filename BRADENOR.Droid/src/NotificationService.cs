using System;
using Android;

[assembly: Xamarin.Forms.Dependency(typeof(BRADENOR.Droid.NotificationService))]
namespace BRADENOR.Droid
{
    /// <summary>
    /// Stands in for Firebase messaging: the push token is the BRADENOR_PUSH_TOKEN environment
    /// variable until the push service issues a new one, which is passed to OnChanged.
    /// </summary>
    public class NotificationService : INotificationService
    {
        public OnTokenChanged OnChanged { get; set; }

        public string Token { get; set; } = Environment.GetEnvironmentVariable("BRADENOR_PUSH_TOKEN");

        public NotificationService()
        {
            AndroidDevice.OnNewToken = (token) =>
            {
                Token = token;
                OnChanged?.Invoke(token);
            };
        }
    }
}
