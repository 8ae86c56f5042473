/*
 * Exposes the current push token and a settable OnTokenChanged callback.
 */
namespace BRADENOR
{
    public delegate void OnTokenChanged(string token);

    public interface INotificationService
    {
        OnTokenChanged OnChanged { get; set; }
        string Token { get; set; }
    }
}
