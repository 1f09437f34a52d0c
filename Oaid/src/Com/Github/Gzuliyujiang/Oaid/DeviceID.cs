/*
 * Gives .NET code access to the static methods and getters of a Java class by calling each one
 * through JNI. Every member works the same way. It builds a key from the Java method name and its
 * JNI signature, and packs any arguments into a JniArgumentValue array on the stack. It then
 * invokes the static Java method through the shared _members table and turns any returned Java
 * string into a managed string. Arguments travel as raw JNI handles, so each call keeps their
 * managed wrappers alive, and it frees in a finally block any Java strings it created.
 */
using System;
using System.Text;
using Android.Runtime;
using Java.Interop;

namespace Com.Github.Gzuliyujiang.Oaid
{
	/// <summary>
	/// Binds this managed type to the existing Java class name; DoNotGenerateAcw stops a Java
	/// wrapper class from being generated for it.
	/// </summary>
	[global::Android.Runtime.Register ("com/github/gzuliyujiang/oaid/DeviceID", DoNotGenerateAcw=true)]
	public sealed class DeviceID : global::Java.Lang.Object
	{
		/// <summary>
		/// The lookup table for the Java class; every member below resolves its Java method here by
		/// the name-plus-signature key it passes in.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/github/gzuliyujiang/oaid/DeviceID", typeof (DeviceID));

		/// <summary>
		/// The raw JNI class handle, read from the same table, so it always names the same Java
		/// class as the calls below.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				// Hands the base Java.Lang.Object this class's table, so base-class calls resolve
				// against the same Java class.
				return _members;
			}
		}

		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			// Tells the base class which Java class this peer represents.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			// The managed type registered in the table, which is DeviceID itself.
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference; transfer decides whether this wrapper takes over that
		/// handle or leaves it with the caller.
		/// </summary>
		internal DeviceID (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		public static unsafe string? ClientId {
			[global::Android.Runtime.Register ("getClientId", "()Ljava/lang/String;", "")]
			get {
				const string __id = "getClientId.()Ljava/lang/String;";
				// A static call with no arguments, so null is passed in place of an argument
				// array.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				// TransferLocalRef gives the returned local reference to GetString, which releases
				// it after copying the text, so the caller has nothing to free.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		public static unsafe string? ClientIdMD5 {
			[global::Android.Runtime.Register ("getClientIdMD5", "()Ljava/lang/String;", "")]
			get {
				const string __id = "getClientIdMD5.()Ljava/lang/String;";
				// Same path as ClientId; only the Java method named in the key differs.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		public static unsafe string? ClientIdSHA1 {
			[global::Android.Runtime.Register ("getClientIdSHA1", "()Ljava/lang/String;", "")]
			get {
				const string __id = "getClientIdSHA1.()Ljava/lang/String;";
				// Same path again, keyed on the SHA1 getter.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		public static unsafe string? OAID {
			[global::Android.Runtime.Register ("getOAID", "()Ljava/lang/String;", "")]
			get {
				const string __id = "getOAID.()Ljava/lang/String;";
				// The getter with no context, unlike the GetOAID method below, which takes a
				// context and a getter.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		public static unsafe string? PseudoID {
			[global::Android.Runtime.Register ("getPseudoID", "()Ljava/lang/String;", "")]
			get {
				const string __id = "getPseudoID.()Ljava/lang/String;";
				// Same no-argument path as the getters above.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Marked obsolete, so callers get a compiler warning, but the call itself is unchanged.
		/// </summary>
		[Obsolete ("deprecated")]
		public static unsafe string? WidevineID {
			[global::Android.Runtime.Register ("getWidevineID", "()Ljava/lang/String;", "")]
			get {
				const string __id = "getWidevineID.()Ljava/lang/String;";
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[global::Android.Runtime.Register ("calculateHash", "(Ljava/lang/String;Ljava/lang/String;)Ljava/lang/String;", "")]
		public static unsafe string? CalculateHash (string? str, string? algorithm)
		{
			const string __id = "calculateHash.(Ljava/lang/String;Ljava/lang/String;)Ljava/lang/String;";
			// Both strings are copied into new Java local references before the call, because JNI
			// can only pass Java objects.
			IntPtr native_str = JNIEnv.NewString (str);
			IntPtr native_algorithm = JNIEnv.NewString (algorithm);
			try {
				// The slot order must match the signature: str goes first, then algorithm;
				// swapping them would hash the wrong value.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_str);
				__args [1] = new JniArgumentValue (native_algorithm);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// The Java copies are freed in finally so they are released even when the Java
				// method throws; repeated calls would otherwise keep adding local references.
				JNIEnv.DeleteLocalRef (native_str);
				JNIEnv.DeleteLocalRef (native_algorithm);
			}
		}

		[global::Android.Runtime.Register ("getAndroidID", "(Landroid/content/Context;)Ljava/lang/String;", "")]
		public static unsafe string? GetAndroidID (global::Android.Content.Context? context)
		{
			const string __id = "getAndroidID.(Landroid/content/Context;)Ljava/lang/String;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null context goes through as a null JNI reference; otherwise the handle of its
				// Java peer is passed.
				__args [0] = new JniArgumentValue (context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// The argument is only a raw handle, so this keeps the managed wrapper, and with
				// it that handle, valid until the Java call returns.
				GC.KeepAlive (context);
			}
		}

		[global::Android.Runtime.Register ("getGUID", "(Landroid/content/Context;)Ljava/lang/String;", "")]
		public static unsafe string? GetGUID (global::Android.Content.Context? context)
		{
			const string __id = "getGUID.(Landroid/content/Context;)Ljava/lang/String;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (context);
			}
		}

		[global::Android.Runtime.Register ("getOAID", "(Landroid/content/Context;Lcom/github/gzuliyujiang/oaid/IGetter;)V", "")]
		public static unsafe void GetOAID (global::Android.Content.Context? context, global::Com.Github.Gzuliyujiang.Oaid.IGetter? getter)
		{
			const string __id = "getOAID.(Landroid/content/Context;Lcom/github/gzuliyujiang/oaid/IGetter;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				// For a managed IGetter implementation, this is the handle of its Java peer,
				// through which Java calls come back into .NET.
				__args [1] = new JniArgumentValue (getter == null ? IntPtr.Zero : ((global::Java.Lang.Object) getter).Handle);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				GC.KeepAlive (context);
				// Both wrappers are held until the call returns, since only their handles were
				// placed in the argument array.
				GC.KeepAlive (getter);
			}
		}

		[global::Android.Runtime.Register ("getUniqueID", "(Landroid/content/Context;)Ljava/lang/String;", "")]
		public static unsafe string? GetUniqueID (global::Android.Content.Context? context)
		{
			const string __id = "getUniqueID.(Landroid/content/Context;)Ljava/lang/String;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (context);
			}
		}

		[global::Android.Runtime.Register ("register", "(Landroid/app/Application;)V", "")]
		public static unsafe void Register (global::Android.App.Application? application)
		{
			const string __id = "register.(Landroid/app/Application;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (application == null ? IntPtr.Zero : ((global::Java.Lang.Object) application).Handle);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				GC.KeepAlive (application);
			}
		}

		[global::Android.Runtime.Register ("register", "(Landroid/app/Application;Z)V", "")]
		public static unsafe void Register (global::Android.App.Application? application, bool useSystemDefaultIfFailed)
		{
			const string __id = "register.(Landroid/app/Application;Z)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (application == null ? IntPtr.Zero : ((global::Java.Lang.Object) application).Handle);
				// Passed as a JNI boolean to match the Z in the signature.
				__args [1] = new JniArgumentValue (useSystemDefaultIfFailed);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				GC.KeepAlive (application);
			}
		}

		[global::Android.Runtime.Register ("register", "(Landroid/app/Application;ZLcom/github/gzuliyujiang/oaid/IRegisterCallback;)V", "")]
		public static unsafe void Register (global::Android.App.Application? application, bool useSystemDefaultIfFailed, global::Com.Github.Gzuliyujiang.Oaid.IRegisterCallback? callback)
		{
			const string __id = "register.(Landroid/app/Application;ZLcom/github/gzuliyujiang/oaid/IRegisterCallback;)V";
			try {
				// Three slots in the signature's order: application, flag, callback.
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (application == null ? IntPtr.Zero : ((global::Java.Lang.Object) application).Handle);
				__args [1] = new JniArgumentValue (useSystemDefaultIfFailed);
				__args [2] = new JniArgumentValue (callback == null ? IntPtr.Zero : ((global::Java.Lang.Object) callback).Handle);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				GC.KeepAlive (application);
				GC.KeepAlive (callback);
			}
		}

		[global::Android.Runtime.Register ("register", "(Landroid/app/Application;Lcom/github/gzuliyujiang/oaid/IRegisterCallback;)V", "")]
		public static unsafe void Register (global::Android.App.Application? application, global::Com.Github.Gzuliyujiang.Oaid.IRegisterCallback? callback)
		{
			const string __id = "register.(Landroid/app/Application;Lcom/github/gzuliyujiang/oaid/IRegisterCallback;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (application == null ? IntPtr.Zero : ((global::Java.Lang.Object) application).Handle);
				// This overload leaves out the boolean, so the callback takes the second slot.
				__args [1] = new JniArgumentValue (callback == null ? IntPtr.Zero : ((global::Java.Lang.Object) callback).Handle);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				GC.KeepAlive (application);
				GC.KeepAlive (callback);
			}
		}

		[global::Android.Runtime.Register ("supportedOAID", "(Landroid/content/Context;)Z", "")]
		public static unsafe bool SupportedOAID (global::Android.Content.Context? context)
		{
			const string __id = "supportedOAID.(Landroid/content/Context;)Z";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				// The Java boolean is returned directly; no handle has to be converted or freed.
				return _members.StaticMethods.InvokeBooleanMethod (__id, __args);
			} finally {
				GC.KeepAlive (context);
			}
		}
	}
}
