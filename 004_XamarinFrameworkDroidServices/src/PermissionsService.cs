/*
 * Checks, requests and explains Android runtime permissions, with each Permission value standing
 * for write-external-storage. RequestPermissionsAsync keeps a pending task and the requested list
 * in static fields, asks the current activity and returns the task. The activity must forward its
 * result to the static OnRequestPermissionsResult, which completes that task with each
 * permission's status read again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Provider;
using Xamarin.Essentials;
using XamarinFramework.Services;

[assembly: Xamarin.Forms.Dependency(typeof(XamarinFramework.Droid.Services.PermissionsService))]
namespace XamarinFramework.Droid.Services
{
    /// <summary>
    /// Android 权限: a request is answered when the activity passes its result on to
    /// OnRequestPermissionsResult.
    /// </summary>
    public class PermissionsService : IPermissions
    {
        const int RequestCode = 1001;
        /// <summary>
        /// Static so the static callback can reach it; a second request before the answer replaces
        /// the first, and only the newest task completes.
        /// </summary>
        static TaskCompletionSource<Dictionary<Permission, PermissionStatus>> request;
        static Permission[] requested;

        static string[] Names(Permission permission)
        {
            return new[] { Android.Manifest.Permission.WriteExternalStorage };
        }

        static PermissionStatus Status(Permission permission)
        {
            // Granted only when every name is granted; Unknown is never returned.
            return Names(permission).All(n => TopActivity.Activity.CheckSelfPermission(n) == Android.Content.PM.Permission.Granted)
                ? PermissionStatus.Granted : PermissionStatus.Denied;
        }

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
        {
            return Task.FromResult(Names(permission).Any(n => TopActivity.Activity.ShouldShowRequestPermissionRationale(n)));
        }

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            return Task.FromResult(Status(permission));
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            request = new TaskCompletionSource<Dictionary<Permission, PermissionStatus>>();
            requested = permissions;
            // All names go to the system in one request.
            TopActivity.Activity.RequestPermissions(permissions.SelectMany(Names).ToArray(), RequestCode);
            return request.Task;
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            // grantResults are not read; the statuses are checked again, and TrySetResult ignores
            // a repeated callback.
            if (requestCode == RequestCode)
                request?.TrySetResult(requested.ToDictionary(p => p, Status));
        }

        public bool OpenAppSettings()
        {
            var intent = new Intent(Settings.ActionApplicationDetailsSettings);
            // Builds "package:" followed by the app's package name, with no fragment.
            intent.SetData(Android.Net.Uri.FromParts("package", AppInfo.PackageName, null));
            intent.AddFlags(ActivityFlags.NewTask);
            TopActivity.Activity.StartActivity(intent);
            return true;
        }
    }
}
