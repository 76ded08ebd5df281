using Android.App;
using Android.Content;
using Android.OS;

namespace air.com.taldevio.cytometry
{
	/// <summary>
	/// The bound service through which the system runs SyncAdapter: created once, it makes the
	/// adapter and hands its binder to the sync framework.
	/// </summary>
	[Service (Exported = true)]
	[IntentFilter (new [] { "android.content.SyncAdapter" })]
	[MetaData ("android.content.SyncAdapter", Resource = "@xml/syncadapter")]
	public class SyncService : Service
	{
		static SyncAdapter syncAdapter;

		public override void OnCreate ()
		{
			base.OnCreate ();
			if (syncAdapter == null)
				syncAdapter = new SyncAdapter (ApplicationContext, true);
		}

		public override IBinder OnBind (Intent intent)
		{
			return syncAdapter.SyncAdapterBinder;
		}
	}
}
