/*
 * Binds the Java callback interface IRegisterCallback, which has two onComplete methods: one
 * without parameters, marked obsolete, and one taking a client id string and an exception. The
 * interface carries its JNI plumbing itself as static and default members. The handler factories
 * and n_ entry points route Java calls into a managed implementation, and the default bodies
 * forward calls to the Java object. IRegisterCallbackInvoker only adds the Java.Lang.Object base
 * the runtime needs to wrap a Java object of this interface, and it inherits those default bodies.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Github.Gzuliyujiang.Oaid {
	[global::Android.Runtime.Register ("com/github/gzuliyujiang/oaid/IRegisterCallback", "", "Com.Github.Gzuliyujiang.Oaid.IRegisterCallbackInvoker")]
	public interface IRegisterCallback : IJavaObject, IJavaPeerable {
		/// <summary>
		/// Static on the interface, so one lookup table serves the default bodies of every
		/// implementation.
		/// </summary>
		private static readonly JniPeerMembers _members = new XAPeerMembers ("com/github/gzuliyujiang/oaid/IRegisterCallback", typeof (IRegisterCallback), true);

		/// <summary>
		/// One cached delegate per onComplete overload; each stays null until its factory first
		/// runs.
		/// </summary>
		private static Delegate? cb_onComplete_OnComplete_V;
		private static Delegate? cb_onComplete_OnComplete_Ljava_lang_String_Ljava_lang_Exception_;

		[Obsolete]
		static Delegate? GetOnCompleteHandler ()
		{
			// Built on first request; later calls return the same delegate.
			if (cb_onComplete_OnComplete_V == null)
				cb_onComplete_OnComplete_V = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnComplete);
			return cb_onComplete_OnComplete_V;
		}

		[Obsolete]
		static void n_OnComplete (IntPtr jnienv, IntPtr native__this)
		{
			// Finds the managed implementation behind the Java object and calls its parameterless
			// OnComplete.
			global::Com.Github.Gzuliyujiang.Oaid.IRegisterCallback __this = global::Java.Lang.Object.GetObject<global::Com.Github.Gzuliyujiang.Oaid.IRegisterCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.OnComplete ();
		}

		[Obsolete ("deprecated")]
		[global::Android.Runtime.Register ("onComplete", "()V", "GetOnCompleteHandler:Com.Github.Gzuliyujiang.Oaid.IRegisterCallback, Android_CN_OAID")]
		unsafe void OnComplete ()
		{
			const string __id = "onComplete.()V";

			// A virtual call on the Java object with no arguments, resolved on that object's own
			// class.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		static Delegate? GetOnComplete_Ljava_lang_String_Ljava_lang_Exception_Handler ()
		{
			if (cb_onComplete_OnComplete_Ljava_lang_String_Ljava_lang_Exception_ == null)
				cb_onComplete_OnComplete_Ljava_lang_String_Ljava_lang_Exception_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_OnComplete_Ljava_lang_String_Ljava_lang_Exception_);
			return cb_onComplete_OnComplete_Ljava_lang_String_Ljava_lang_Exception_;
		}

		static void n_OnComplete_Ljava_lang_String_Ljava_lang_Exception_ (IntPtr jnienv, IntPtr native__this, IntPtr native_clientId, IntPtr native_error)
		{
			global::Com.Github.Gzuliyujiang.Oaid.IRegisterCallback __this = global::Java.Lang.Object.GetObject<global::Com.Github.Gzuliyujiang.Oaid.IRegisterCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The client id is copied to a managed string, and the error is wrapped as a managed
			// exception; a null reference stays null for either.
			string? clientId = JNIEnv.GetString (native_clientId, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Exception? error = global::Java.Lang.Object.GetObject<global::Java.Lang.Exception> (native_error, JniHandleOwnership.DoNotTransfer);
			__this.OnComplete (clientId, error);
		}

		[global::Android.Runtime.Register ("onComplete", "(Ljava/lang/String;Ljava/lang/Exception;)V", "GetOnComplete_Ljava_lang_String_Ljava_lang_Exception_Handler:Com.Github.Gzuliyujiang.Oaid.IRegisterCallback, Android_CN_OAID")]
		unsafe void OnComplete (string? clientId, global::Java.Lang.Exception? error)
		{
			const string __id = "onComplete.(Ljava/lang/String;Ljava/lang/Exception;)V";

			// The client id is copied into a Java string before the try block, so the finally
			// block always has a value to free.
			var native_clientId = JNIEnv.NewString (clientId);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_clientId);
				// The error's existing Java peer handle is passed; no copy is made.
				__args [1] = new JniArgumentValue (error == null ? IntPtr.Zero : ((global::Java.Lang.Throwable) error).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_clientId);
				// Frees the Java string and keeps the error wrapper alive until the Java call has
				// returned.
				GC.KeepAlive (error);
			}
		}

	}

	/// <summary>
	/// Wraps Java objects that implement IRegisterCallback; it declares no methods of its own and
	/// uses the interface's default bodies.
	/// </summary>
	[global::Android.Runtime.Register ("com/github/gzuliyujiang/oaid/IRegisterCallback", DoNotGenerateAcw=true)]
	internal class IRegisterCallbackInvoker : global::Java.Lang.Object, global::Com.Github.Gzuliyujiang.Oaid.IRegisterCallback {
		/// <summary>
		/// The invoker's own lookup table, kept apart from the one on the interface and used for
		/// its base-class members.
		/// </summary>
		static readonly JniPeerMembers _members_com_github_gzuliyujiang_oaid_IRegisterCallback = new XAPeerMembers ("com/github/gzuliyujiang/oaid/IRegisterCallback", typeof (IRegisterCallbackInvoker));

		static IntPtr java_class_ref {
			get {
				return _members_com_github_gzuliyujiang_oaid_IRegisterCallback.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				return _members_com_github_gzuliyujiang_oaid_IRegisterCallback;
			}
		}

		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members_com_github_gzuliyujiang_oaid_IRegisterCallback.JniPeerType.PeerReference.Handle; }
		}

		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members_com_github_gzuliyujiang_oaid_IRegisterCallback.ManagedPeerType; }
		}

		/// <summary>
		/// Public so the runtime can create the wrapper from a Java handle.
		/// </summary>
		public IRegisterCallbackInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

	}
}
