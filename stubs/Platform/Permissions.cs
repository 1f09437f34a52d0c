// Stand-in for the permission answers of a platform head. The portable Essentials throws for every
// permission check or request; a desktop head (as on Windows) answers Granted for permissions that
// need no prompt. Essentials has no setter for this, so Lib.Harmony replaces the portable methods.
using HarmonyLib;
using Microsoft.Maui.ApplicationModel;

namespace App6Yao.Platform
{
    static class PlatformPermissions
    {
        public static void Init()
        {
            var harmony = new Harmony("App6Yao.Platform.Permissions");
            var granted = new HarmonyMethod(typeof(PlatformPermissions), nameof(Granted));
            foreach (var name in new[] { nameof(Permissions.BasePermission.CheckStatusAsync), nameof(Permissions.BasePermission.RequestAsync) })
                harmony.Patch(AccessTools.Method(typeof(Permissions.BasePlatformPermission), name), prefix: granted);
        }

        static bool Granted(ref Task<PermissionStatus> __result)
        {
            __result = Task.FromResult(PermissionStatus.Granted);
            return false;
        }
    }
}
