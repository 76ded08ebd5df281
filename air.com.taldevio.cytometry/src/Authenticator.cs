using System;
using Android.Accounts;
using Android.App;
using Android.Content;
using Android.OS;

namespace air.com.taldevio.cytometry
{
	/// <summary>
	/// The authenticator Android needs for the sync account type; the account has no password or
	/// token, so it supports nothing.
	/// </summary>
	public class Authenticator : AbstractAccountAuthenticator
	{
		public Authenticator (Context context) : base (context)
		{
		}

		public override Bundle EditProperties (AccountAuthenticatorResponse response, string accountType)
		{
			throw new NotSupportedException ();
		}

		public override Bundle AddAccount (AccountAuthenticatorResponse response, string accountType, string authTokenType, string[] requiredFeatures, Bundle options)
		{
			return null;
		}

		public override Bundle ConfirmCredentials (AccountAuthenticatorResponse response, Account account, Bundle options)
		{
			return null;
		}

		public override Bundle GetAuthToken (AccountAuthenticatorResponse response, Account account, string authTokenType, Bundle options)
		{
			throw new NotSupportedException ();
		}

		public override string GetAuthTokenLabel (string authTokenType)
		{
			throw new NotSupportedException ();
		}

		public override Bundle UpdateCredentials (AccountAuthenticatorResponse response, Account account, string authTokenType, Bundle options)
		{
			throw new NotSupportedException ();
		}

		public override Bundle HasFeatures (AccountAuthenticatorResponse response, Account account, string[] features)
		{
			throw new NotSupportedException ();
		}
	}

	/// <summary>
	/// Hands the authenticator to the system for the account type in Resources/xml/authenticator.xml.
	/// </summary>
	[Service (Exported = true)]
	[IntentFilter (new [] { "android.accounts.AccountAuthenticator" })]
	[MetaData ("android.accounts.AccountAuthenticator", Resource = "@xml/authenticator")]
	public class AuthenticatorService : Service
	{
		Authenticator authenticator;

		public override void OnCreate ()
		{
			base.OnCreate ();
			authenticator = new Authenticator (this);
		}

		public override IBinder OnBind (Intent intent)
		{
			return authenticator.IBinder;
		}
	}

	/// <summary>
	/// The content provider for the sync authority; the app keeps its data in its cache, so it
	/// holds none.
	/// </summary>
	[ContentProvider (new [] { "air.com.taldevio.cytometry.provider" }, Exported = false, Syncable = true)]
	public class SyncProvider : ContentProvider
	{
		public override bool OnCreate ()
		{
			return true;
		}

		public override Android.Database.ICursor Query (Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
		{
			return null;
		}

		public override string GetType (Android.Net.Uri uri)
		{
			return null;
		}

		public override Android.Net.Uri Insert (Android.Net.Uri uri, ContentValues values)
		{
			return null;
		}

		public override int Delete (Android.Net.Uri uri, string selection, string[] selectionArgs)
		{
			return 0;
		}

		public override int Update (Android.Net.Uri uri, ContentValues values, string selection, string[] selectionArgs)
		{
			return 0;
		}
	}
}
