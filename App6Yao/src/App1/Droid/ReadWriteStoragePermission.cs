/*
 * Declares the Android storage permissions for the MAUI permission API: read and write external
 * storage, each requested at runtime, exposed through IReadWritePermission.
 */
using System.Collections.Generic;
using App6Yao;



namespace App1.Droid
{
    public class ReadWriteStoragePermission : Microsoft.Maui.ApplicationModel.Permissions.BasePlatformPermission, IReadWritePermission
    {
        public override (string androidPermission, bool isRuntime)[] RequiredPermissions =>
            new List<(string androidPermission, bool isRuntime)>
            {
            (Android.Manifest.Permission.ReadExternalStorage, true),
            (Android.Manifest.Permission.WriteExternalStorage, true)
            }.ToArray();
    }
}
