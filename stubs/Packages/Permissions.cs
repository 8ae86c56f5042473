// Stand-in for Plugin.Permissions, which no registry serves here: the device's permission store. A
// request asks the person through an alert of the current main page and remembers the answer.
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Unknown, Calendar, Storage }

    public enum PermissionStatus { Denied, Disabled, Granted, Restricted, Unknown }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
        Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission);
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
    }
}

namespace Plugin.Permissions
{
    public class CrossPermissions : IPermissions
    {
        public static IPermissions Current { get; set; } = new CrossPermissions();

        readonly Dictionary<Permission, PermissionStatus> statuses = new Dictionary<Permission, PermissionStatus>();

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            // A permission never asked reports Unknown here, where the plugin on Android reports
            // Denied until it is granted.
            return Task.FromResult(statuses.TryGetValue(permission, out var status) ? status : PermissionStatus.Unknown);
        }

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
        {
            return Task.FromResult(statuses.TryGetValue(permission, out var status) && status == PermissionStatus.Denied);
        }

        public async Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var results = new Dictionary<Permission, PermissionStatus>();
            foreach (var permission in permissions)
            {
                if (!statuses.TryGetValue(permission, out var status) || status != PermissionStatus.Granted)
                {
                    var allow = await Application.Current.MainPage.DisplayAlert("Permission", $"Allow access to your {permission.ToString().ToLower()}?", "Allow", "Deny");
                    status = statuses[permission] = allow ? PermissionStatus.Granted : PermissionStatus.Denied;
                }
                results[permission] = status;
            }
            return results;
        }
    }
}
