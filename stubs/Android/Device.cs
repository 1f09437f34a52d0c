// Stand-in for the Java side of the device-id library and the device it runs on (no Android runtime here).
// A device's values live in its Context.Settings: "oaid" (absent when the device has no OAID service),
// "android_id" and "guid" (made and kept on first use). Calls back into .NET go through the binding's
// own connector handlers, the way the Java VM reaches them.
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Android.Runtime;

namespace Java.Interop
{
    public static class Device
    {
        const string Type = "com/github/gzuliyujiang/oaid/DeviceID";
        static Android.Content.Context? registered;
        static string? clientId;

        internal static object? InvokeStatic(string type, string id, ArgumentList args)
        {
            if (type != Type) throw new MissingMethodException(type, id);
            var context = args.Object(0) as Android.Content.Context;
            switch (id.Substring(0, id.IndexOf('.')))
            {
                case "getClientId": return clientId;
                case "getClientIdMD5": return Hash(clientId, "MD5");
                case "getClientIdSHA1": return Hash(clientId, "SHA-1");
                case "getOAID" when args.Count(id) == 0: return Oaid(registered);
                case "getOAID": GetOaid(context, args.Object(1)); return null;
                // The pseudo ID here is an MD5 of this machine's name, OS version and processor
                // count, while the library builds it from the Android device's build properties,
                // so its value differs from what a real device gives.
                case "getPseudoID": return Hash(Environment.MachineName + Environment.OSVersion + Environment.ProcessorCount, "MD5");
                case "getWidevineID": return registered?.Settings.GetValueOrDefault("widevine_id");
                case "calculateHash": return Hash(args.Object(0) as string, args.Object(1) as string);
                case "getAndroidID": return context?.Settings.GetValueOrDefault("android_id");
                case "getGUID": return Guid(context);
                case "getUniqueID": return UniqueId(context);
                case "supportedOAID": return Oaid(context) != null;
                case "register":
                    registered = context;
                    clientId = UniqueId(context);
                    if (id.Contains("IRegisterCallback"))
                        Callback(args.Object(args.Count(id) - 1), "onComplete", "(Ljava/lang/String;Ljava/lang/Exception;)V", JNIEnv.NewString(clientId), IntPtr.Zero);
                    return null;
            }
            throw new MissingMethodException(type, id);
        }

        /// <summary>The library's interfaces have empty Java default bodies; a .NET implementer overrides them.</summary>
        internal static void InvokeInstance(string type, string id, IJavaPeerable self, ArgumentList args) { }

        static string? Oaid(Android.Content.Context? context) => context?.Settings.GetValueOrDefault("oaid");

        static string? Guid(Android.Content.Context? context)
        {
            if (context == null) return null;
            if (!context.Settings.TryGetValue("guid", out var guid))
                context.Settings["guid"] = guid = System.Guid.NewGuid().ToString();
            return guid;
        }

        static string? UniqueId(Android.Content.Context? context) =>
            Oaid(context) ?? context?.Settings.GetValueOrDefault("android_id") ?? Guid(context);

        static void GetOaid(Android.Content.Context? context, object? getter)
        {
            var oaid = Oaid(context);
            if (oaid != null)
                Callback(getter, "onOAIDGetComplete", "(Ljava/lang/String;)V", JNIEnv.NewString(oaid));
            else
                Callback(getter, "onOAIDGetError", "(Ljava/lang/Exception;)V",
                    JNIEnv.Register(new Java.Lang.Exception("OAID is not supported on this device")));
        }

        static string? Hash(string? text, string? algorithm)
        {
            if (text == null) return null;
            var bytes = Encoding.UTF8.GetBytes(text);
            byte[] hash = algorithm?.ToUpperInvariant() switch
            {
                "MD5" => MD5.HashData(bytes),
                "SHA-1" or "SHA1" => SHA1.HashData(bytes),
                "SHA-256" or "SHA256" => SHA256.HashData(bytes),
                _ => throw new ArgumentException("unknown algorithm " + algorithm)
            };
            return Convert.ToHexStringLower(hash);
        }

        /// <summary>Finds the interface method registered under the Java name and calls its connector's handler.</summary>
        static void Callback(object? target, string name, string signature, params IntPtr[] args)
        {
            if (target is not Android.Runtime.IJavaObject peer) return;
            var method = target.GetType().GetInterfaces().SelectMany(i => i.GetMethods())
                .First(m => m.GetCustomAttribute<RegisterAttribute>() is { } r && r.Name == name && r.Signature == signature);
            var connector = method.GetCustomAttribute<RegisterAttribute>()!.Connector!.Split(':', 2);
            var handlerType = System.Type.GetType(connector[1], true)!;
            var handler = (Delegate)handlerType.GetMethod(connector[0], BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!.Invoke(null, null)!;
            try
            {
                handler.DynamicInvoke(new object[] { IntPtr.Zero, peer.Handle }.Concat(args.Cast<object>()).ToArray());
            }
            finally
            {
                foreach (var arg in args) JNIEnv.DeleteLocalRef(arg);
            }
        }
    }
}
