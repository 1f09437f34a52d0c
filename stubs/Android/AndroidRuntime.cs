// Stand-in for Android.Runtime and Java.Lang from Mono.Android (not served, no Android runtime here).
// JNI handles are keys into an in-process table instead of references into a Java VM.
using System.Collections.Concurrent;
using Java.Interop;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public RegisterAttribute(string name, string signature, string connector) : this(name) { Signature = signature; Connector = connector; }
        public string Name { get; }
        public string? Signature { get; }
        public string? Connector { get; }
        public bool DoNotGenerateAcw { get; set; }
    }

    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    public class XAPeerMembers : JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType) { }
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType, bool isInterface) : base(jniPeerTypeName, managedPeerType, isInterface) { }
    }

    public static class JNINativeWrapper
    {
        /// <summary>
        /// Returns the delegate unchanged here; Mono.Android wraps it so that an exception thrown
        /// in the managed callback is handed on to Java.
        /// </summary>
        public static Delegate CreateDelegate(Delegate dlg) => dlg;
    }

    public static class JNIEnv
    {
        static readonly ConcurrentDictionary<IntPtr, object> handles = new();
        static long next;

        /// <summary>Gives a value a handle; null gets IntPtr.Zero.</summary>
        public static IntPtr Register(object? value)
        {
            if (value == null) return IntPtr.Zero;
            var handle = (IntPtr)Interlocked.Increment(ref next);
            handles[handle] = value;
            return handle;
        }

        public static object? Lookup(IntPtr handle) => handle != IntPtr.Zero && handles.TryGetValue(handle, out var value) ? value : null;

        public static IntPtr NewString(string? text) => Register(text);

        public static string? GetString(IntPtr handle, JniHandleOwnership transfer)
        {
            var text = Lookup(handle) as string;
            if (transfer == JniHandleOwnership.TransferLocalRef) DeleteLocalRef(handle);
            return text;
        }

        public static void DeleteLocalRef(IntPtr handle) => handles.TryRemove(handle, out _);
    }
}

namespace Java.Lang
{
    public class Object : Android.Runtime.IJavaObject, IJavaPeerable
    {
        public Object() { Handle = Android.Runtime.JNIEnv.Register(this); }
        /// <summary>
        /// The transfer argument is ignored; in Mono.Android, TransferLocalRef makes the object
        /// keep a global reference and delete the local one.
        /// </summary>
        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { Handle = handle; }
        public IntPtr Handle { get; }
        public JniObjectReference PeerReference => new JniObjectReference(Handle);
        public virtual JniPeerMembers JniPeerMembers => null!;
        protected virtual IntPtr ThresholdClass => IntPtr.Zero;
        protected virtual System.Type ThresholdType => GetType();

        public static T? GetObject<T>(IntPtr jnienv, IntPtr handle, Android.Runtime.JniHandleOwnership transfer) where T : class =>
            GetObject<T>(handle, transfer);
        /// <summary>
        /// Returns only an object already registered under the handle that is a T, else null;
        /// Mono.Android instead makes a new T wrapper for a Java object that has none.
        /// </summary>
        public static T? GetObject<T>(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) where T : class =>
            Android.Runtime.JNIEnv.Lookup(handle) as T;

        public void Dispose() => Android.Runtime.JNIEnv.DeleteLocalRef(Handle);
    }

    /// <summary>As in Mono.Android, a Java throwable is a .NET exception with a handle, not a Java.Lang.Object.</summary>
    public class Throwable : System.Exception, Android.Runtime.IJavaObject, IJavaPeerable
    {
        public Throwable(string? message) : base(message) { Handle = Android.Runtime.JNIEnv.Register(this); }
        public IntPtr Handle { get; }
        public JniObjectReference PeerReference => new JniObjectReference(Handle);
        public void Dispose() => Android.Runtime.JNIEnv.DeleteLocalRef(Handle);
    }

    public class Exception : Throwable
    {
        public Exception(string? message) : base(message) { }
        public override string ToString() => "java.lang.Exception: " + Message;
    }
}

namespace Android.Content
{
    /// <summary>A device context: the settings that the device side reads.</summary>
    public class Context : Java.Lang.Object
    {
        public Res.Resources Resources { get; } = new();
        public Dictionary<string, string> Settings { get; } = new();
    }
}

namespace Android.Content.Res
{
    public class Resources { public Configuration Configuration { get; } = new(); }
    /// <summary>The device's language: the machine's UI culture, or zh-CN where that has no name.</summary>
    public class Configuration { public Java.Util.Locale Locale { get; set; } = new(System.Globalization.CultureInfo.CurrentUICulture.Name is { Length: > 0 } name ? name : "zh-CN"); }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        readonly string tag;
        public Locale(string tag) { this.tag = tag; }
        public override string ToString() => tag.Replace('-', '_');
    }
}

namespace Android.App
{
    public class Application : Android.Content.Context
    {
        /// <summary>
        /// Settable in this stub; Mono.Android's is read-only and gives the running app's context.
        /// </summary>
        public static Android.Content.Context Context { get; set; } = new Application();
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}
