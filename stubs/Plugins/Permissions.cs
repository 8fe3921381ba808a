// Stand-in for Plugin.Permissions: asks the device (the current activity) for Android runtime permissions and
// gets the answer through the activity's OnRequestPermissionsResult, as the real plug-in does.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Storage,
    }

    public enum PermissionStatus
    {
        Denied,
        Granted,
        Unknown,
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static PermissionsImplementation Current => PermissionsImplementation.Current;
    }

    public class PermissionsImplementation
    {
        private const int RequestCode = 25;

        private TaskCompletionSource<Dictionary<Permission, PermissionStatus>> _request;
        private Permission[] _requested;

        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        private static string[] androidPermissions(Permission permission) => permission == Permission.Storage
            ? new[] { "android.permission.READ_EXTERNAL_STORAGE", "android.permission.WRITE_EXTERNAL_STORAGE" }
            : new string[0];

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) =>
            Task.FromResult(androidPermissions(permission).All(x => Activity.Current.CheckSelfPermission(x) == Android.Content.PM.Permission.Granted)
                ? PermissionStatus.Granted
                : PermissionStatus.Denied);

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission) =>
            Task.FromResult(androidPermissions(permission).Any(Activity.Current.ShouldShowRequestPermissionRationale));

        /// <summary>
        /// Here every permission goes to the activity, even one already granted. The real plug-in
        /// first checks each permission and asks only for those not yet granted. A second call made
        /// before the answer arrives replaces the pending task, so the first task never completes.
        /// </summary>
        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            _requested = permissions;
            _request = new TaskCompletionSource<Dictionary<Permission, PermissionStatus>>();
            Activity.Current.RequestPermissions(permissions.SelectMany(androidPermissions).ToArray(), RequestCode);
            return _request.Task;
        }

        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            if (requestCode != RequestCode || _request == null)
            {
                return;
            }
            var granted = permissions.Where((x, i) => grantResults[i] == Android.Content.PM.Permission.Granted).ToList();
            var request = _request;
            _request = null;
            request.SetResult(_requested.ToDictionary(x => x,
                x => androidPermissions(x).All(granted.Contains) ? PermissionStatus.Granted : PermissionStatus.Denied));
        }
    }
}
