/*
 * Wraps Android's runtime permission request for the camera and storage groups. Names maps a
 * PermissionType to its manifest names, with any type other than Camera giving both storage
 * permissions, so {Storage, Camera} checks three names. GetPermissions requests only the names not
 * yet granted and parks the callback in _permissionsCallback until OnRequestPermissionsResult
 * arrives with the matching request code. The callback runs whatever the user answered, so a
 * caller must check IsGranted again.
 */
using System;
using System.Linq;
using Android;
using Android.Content.PM;

namespace Int.Droid.Factories.Activity
{
    /// <summary>
    /// An activity that asks Android for permissions and then calls back.
    /// </summary>
    public abstract class ComponentActivity : Android.App.Activity
    {
        public enum PermissionType
        {
            Storage,
            Camera
        }

        private const int PermissionsRequest = 1;
        private Action _permissionsCallback;

        private static string[] Names(PermissionType type) => type == PermissionType.Camera
            ? new[] {Manifest.Permission.Camera}
            : new[] {Manifest.Permission.ReadExternalStorage, Manifest.Permission.WriteExternalStorage};

        public bool IsGranted(PermissionType type) =>
            Names(type).All(name => CheckSelfPermission(name) == Permission.Granted);

        /// <summary>
        /// Asks for the permissions not granted yet, then calls back whatever the answer.
        /// </summary>
        public void GetPermissions(PermissionType[] types, Action callback)
        {
            var missing = types.SelectMany(Names).Where(name => CheckSelfPermission(name) != Permission.Granted).ToArray();
            if (missing.Length == 0)
            {
                callback();
                return;
            }

            // Only one callback is held, so a second GetPermissions before the answer replaces the
            // first, which then never runs.
            _permissionsCallback = callback;
            RequestPermissions(missing, PermissionsRequest);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            if (requestCode != PermissionsRequest) return;
            // The field is cleared before the call, so a repeated result with this code finds null
            // and calls nothing.
            var callback = _permissionsCallback;
            _permissionsCallback = null;
            callback?.Invoke();
        }
    }
}
