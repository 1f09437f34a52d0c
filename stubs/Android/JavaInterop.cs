// Stand-in for Java.Interop (not served, no Android runtime here). Method calls that a binding makes
// through JniPeerMembers are handed to the in-process device side in Device.cs instead of a Java VM.
using Android.Runtime;

namespace Java.Interop
{
    public interface IJavaPeerable
    {
        JniObjectReference PeerReference { get; }
    }

    public readonly struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle) { Handle = handle; }
        public IntPtr Handle { get; }
    }

    /// <summary>
    /// Holds only handles and booleans in this stub; Java.Interop's JniArgumentValue also takes the
    /// other primitive types and object references.
    /// </summary>
    public readonly struct JniArgumentValue
    {
        readonly long value;
        public JniArgumentValue(IntPtr value) { this.value = value; }
        public JniArgumentValue(bool value) { this.value = value ? 1 : 0; }
        public IntPtr AsHandle => (IntPtr)value;
        public bool AsBoolean => value != 0;
    }

    public sealed class JniType
    {
        /// <summary>
        /// Accepts any name and only registers the string as the class reference; Java.Interop
        /// looks the class up in the VM and throws when it is missing.
        /// </summary>
        internal JniType(string name) { Name = name; PeerReference = new JniObjectReference(JNIEnv.Register(name)); }
        public string Name { get; }
        public JniObjectReference PeerReference { get; }
    }

    public class JniPeerMembers
    {
        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType, bool isInterface = false)
        {
            JniPeerType = new JniType(jniPeerTypeName);
            ManagedPeerType = managedPeerType;
            StaticMethods = new JniStaticMethods(jniPeerTypeName);
            InstanceMethods = new JniInstanceMethods(jniPeerTypeName);
        }
        public JniType JniPeerType { get; }
        public Type ManagedPeerType { get; }
        public JniStaticMethods StaticMethods { get; }
        public JniInstanceMethods InstanceMethods { get; }
    }

    public sealed unsafe class JniStaticMethods
    {
        readonly string type;
        internal JniStaticMethods(string type) { this.type = type; }
        object? Call(string id, JniArgumentValue* args) => Device.InvokeStatic(type, id, new ArgumentList(args));
        public JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters) =>
            new JniObjectReference(JNIEnv.Register(Call(encodedMember, parameters)));
        public void InvokeVoidMethod(string encodedMember, JniArgumentValue* parameters) => Call(encodedMember, parameters);
        public bool InvokeBooleanMethod(string encodedMember, JniArgumentValue* parameters) => (bool)Call(encodedMember, parameters)!;
    }

    public sealed unsafe class JniInstanceMethods
    {
        readonly string type;
        internal JniInstanceMethods(string type) { this.type = type; }
        public void InvokeAbstractVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) =>
            Device.InvokeInstance(type, encodedMember, self, new ArgumentList(parameters));
        public void InvokeVirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) =>
            Device.InvokeInstance(type, encodedMember, self, new ArgumentList(parameters));
    }

    /// <summary>Reads the arguments of a call; the signature in the member id says how many there are.</summary>
    public readonly unsafe struct ArgumentList
    {
        readonly JniArgumentValue* args;
        internal ArgumentList(JniArgumentValue* args) { this.args = args; }
        public object? Object(int i) => args == null ? null : JNIEnv.Lookup(args[i].AsHandle);
        public bool Boolean(int i) => args[i].AsBoolean;
        /// <summary>The number of arguments that a JNI member id such as "name.(Ljava/lang/String;Z)V" takes.</summary>
        public int Count(string id)
        {
            var signature = id.Substring(id.IndexOf('(') + 1, id.IndexOf(')') - id.IndexOf('(') - 1);
            int count = 0;
            for (int i = 0; i < signature.Length; i++, count++)
            {
                while (signature[i] == '[') i++;
                if (signature[i] == 'L') i = signature.IndexOf(';', i);
            }
            return count;
        }
    }
}
