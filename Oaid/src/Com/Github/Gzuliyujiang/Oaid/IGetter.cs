/*
 * Connects the Java callback interface IGetter with .NET in both directions. The Register
 * attributes on IGetter name handler factories in IGetterInvoker. Through these, Java calls on a
 * managed implementation reach the n_ methods, which find the managed object and call its method.
 * In the other direction, IGetterInvoker wraps a Java object that implements the interface and
 * forwards its two methods to Java. Each handler delegate is built once and kept in a static
 * field.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Github.Gzuliyujiang.Oaid {
	/// <summary>
	/// Bound to the same Java interface name, with no generated Java wrapper, because it only wraps
	/// Java objects that already exist.
	/// </summary>
	[global::Android.Runtime.Register ("com/github/gzuliyujiang/oaid/IGetter", DoNotGenerateAcw=true)]
	internal class IGetterInvoker : global::Java.Lang.Object, global::Com.Github.Gzuliyujiang.Oaid.IGetter {
		/// <summary>
		/// The lookup table for the Java interface, used by both forwarding methods to find
		/// onOAIDGetComplete and onOAIDGetError.
		/// </summary>
		static readonly JniPeerMembers _members_com_github_gzuliyujiang_oaid_IGetter = new XAPeerMembers ("com/github/gzuliyujiang/oaid/IGetter", typeof (IGetterInvoker));

		static IntPtr java_class_ref {
			get {
				return _members_com_github_gzuliyujiang_oaid_IGetter.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				return _members_com_github_gzuliyujiang_oaid_IGetter;
			}
		}

		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members_com_github_gzuliyujiang_oaid_IGetter.JniPeerType.PeerReference.Handle; }
		}

		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members_com_github_gzuliyujiang_oaid_IGetter.ManagedPeerType; }
		}

		/// <summary>
		/// Public so the runtime can build a wrapper when a Java object of this interface reaches
		/// .NET.
		/// </summary>
		public IGetterInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}


		/// <summary>
		/// Null until the factory below first runs; after that the same delegate is returned every
		/// time.
		/// </summary>
		static Delegate cb_onOAIDGetComplete_OnOAIDGetComplete_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// The IGetter Register attribute names this factory; it wraps the n_ method in a delegate
		/// with the three-pointer _JniMarshal_PPL_V shape that JNI calls.
		/// </summary>
		static Delegate GetOnOAIDGetComplete_Ljava_lang_String_Handler ()
		{
			if (cb_onOAIDGetComplete_OnOAIDGetComplete_Ljava_lang_String_ == null)
				cb_onOAIDGetComplete_OnOAIDGetComplete_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnOAIDGetComplete_Ljava_lang_String_);
			return cb_onOAIDGetComplete_OnOAIDGetComplete_Ljava_lang_String_;
		}

		static void n_OnOAIDGetComplete_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// DoNotTransfer because JNI owns these references only for the length of the call; the
			// wrapper must not free them.
			global::Com.Github.Gzuliyujiang.Oaid.IGetter __this = global::Java.Lang.Object.GetObject<global::Com.Github.Gzuliyujiang.Oaid.IGetter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The Java string is copied into a managed string before the managed method runs.
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnOAIDGetComplete (p0);
		}
#pragma warning restore 0169

		public unsafe void OnOAIDGetComplete (string? p0)
		{
			IntPtr native_p0 = JNIEnv.NewString (p0);
			const string __id = "onOAIDGetComplete.(Ljava/lang/String;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				// Abstract dispatch resolves onOAIDGetComplete on the Java object's own class,
				// since the interface has no body.
				_members_com_github_gzuliyujiang_oaid_IGetter.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			} finally {
				// Frees the Java copy of the string even if the call throws.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate cb_onOAIDGetError_OnOAIDGetError_Ljava_lang_Exception_;
#pragma warning disable 0169
		static Delegate GetOnOAIDGetError_Ljava_lang_Exception_Handler ()
		{
			if (cb_onOAIDGetError_OnOAIDGetError_Ljava_lang_Exception_ == null)
				cb_onOAIDGetError_OnOAIDGetError_Ljava_lang_Exception_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnOAIDGetError_Ljava_lang_Exception_);
			return cb_onOAIDGetError_OnOAIDGetError_Ljava_lang_Exception_;
		}

		static void n_OnOAIDGetError_Ljava_lang_Exception_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Github.Gzuliyujiang.Oaid.IGetter __this = global::Java.Lang.Object.GetObject<global::Com.Github.Gzuliyujiang.Oaid.IGetter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The Java exception is wrapped as a managed Java.Lang.Exception; a null reference
			// stays null.
			global::Java.Lang.Exception? p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.Exception> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnOAIDGetError (p0);
		}
#pragma warning restore 0169

		public unsafe void OnOAIDGetError (global::Java.Lang.Exception? p0)
		{
			const string __id = "onOAIDGetError.(Ljava/lang/Exception;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// The cast to Throwable reaches the handle of the exception's Java peer.
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Throwable) p0).Handle);
				_members_com_github_gzuliyujiang_oaid_IGetter.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			} finally {
				GC.KeepAlive (p0);
			}
		}

	}

	/// <summary>
	/// The third argument names the invoker type, which the runtime creates to wrap Java objects
	/// that implement this interface.
	/// </summary>
	[global::Android.Runtime.Register ("com/github/gzuliyujiang/oaid/IGetter", "", "Com.Github.Gzuliyujiang.Oaid.IGetterInvoker")]
	public interface IGetter : IJavaObject, IJavaPeerable {

		/// <summary>
		/// The last string names the handler factory and the type and assembly holding it, so the
		/// runtime can set up the Java-to-.NET route for this method.
		/// </summary>
		[global::Android.Runtime.Register ("onOAIDGetComplete", "(Ljava/lang/String;)V", "GetOnOAIDGetComplete_Ljava_lang_String_Handler:Com.Github.Gzuliyujiang.Oaid.IGetterInvoker, Android_CN_OAID")]
		void OnOAIDGetComplete (string? p0);

		[global::Android.Runtime.Register ("onOAIDGetError", "(Ljava/lang/Exception;)V", "GetOnOAIDGetError_Ljava_lang_Exception_Handler:Com.Github.Gzuliyujiang.Oaid.IGetterInvoker, Android_CN_OAID")]
		void OnOAIDGetError (global::Java.Lang.Exception? p0);

	}
}
