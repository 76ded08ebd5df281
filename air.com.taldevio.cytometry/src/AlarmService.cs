/*
 * A foreground service that runs one countdown timer per alarm and shows an ongoing notification
 * for each. Each start intent carries a product category id, a protocol label and a protocol time,
 * and its action serves as the alarm id. The timer is stored under that id, replacing and
 * cancelling any earlier timer with the same id. Buttons registered through ApplyButtonToTimer are
 * kept by id, so a timer started later still gets its button. When a timer is removed, the
 * foreground notification passes to the first remaining timer, or foreground mode stops once none
 * remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;

using Android.Graphics;
using Android.Widget;

using Template.Core.Data;

using Android.Support.V4.App;

namespace air.com.taldevio.cytometry
{
	[Service]
	[IntentFilter(new String[]{"air.com.taldevio.cytometry.AlarmService"})]
	class AlarmService: Service
	{
		// Alarm id of the most recent start command; it is overwritten on each start.
		public string AlarmId; 
		// The activity intent built for the most recent start, which its notification opens.
		public Intent intent;

		// Keyed by alarm id, which is the action of the start intent; starting again with the same
		// action cancels and replaces the earlier entry.
		Dictionary<string, CustomTimer> timerDict = new Dictionary<string, CustomTimer> ();
		// Entries stay here after being attached to a timer, so a later start with the same id
		// reattaches the same button.
		Dictionary<string, Button> btnDict = new Dictionary<string, Button> ();

		// Together with the fields below, these describe only the latest start and are overwritten
		// by each new one.
		int notificationId;
		NotificationManager notificationManager;
		NotificationCompat.Builder builder;

		private FC_ProductCategory pc;
		private string protocolLabel;
		private string protocolTime;

		// Set on the first start command and cleared on destroy, so it is null while no service
		// has been started.
		private static AlarmService instance = null;

		public static AlarmService Instance {
			get { return instance; }
			set {
			}
		}

		public override Android.OS.IBinder OnBind (Android.Content.Intent intent)
		{
			return null;
		}

		public override StartCommandResult OnStartCommand (Intent intent, StartCommandFlags flags, int startId)
		{
			// The service is set as the shared instance before the extras are checked, so it is
			// published even when the command is ignored.
			if (instance == null)
				instance = this;
			// A null intent or a missing category id leaves the service untouched and asks the
			// system not to restart it.
			if (intent == null || intent.GetStringExtra ("ProductCategoryId") == null) {
				return StartCommandResult.NotSticky;
			}
			// The tick count is cast down to int, so the id is the low 32 bits of the current
			// ticks and may be negative.
			notificationId = (int)DateTime.Now.Ticks;
			pc = ParseModel.FindProductCategory (intent.GetStringExtra ("ProductCategoryId"));
			protocolLabel = intent.GetStringExtra ("ProtocolLabel");
			protocolTime = intent.GetStringExtra ("ProtocolTime");

			int secs = ProtocolTimerParser.ParseTimeToSec (protocolTime);

			AlarmId = intent.Action;

			var notificationIntent = new Intent (this, typeof(MainActivity));
			notificationIntent.PutExtra ("View", "ProtocolView");
			notificationIntent.PutExtra ("ProductCategoryId", intent.GetStringExtra ("ProductCategoryId"));
			notificationIntent.PutExtra ("ProtocolLabel", intent.GetStringExtra ("ProtocolLabel"));
			notificationIntent.PutExtra ("ProtocolOrder", intent.GetStringExtra ("ProtocolOrder"));
			notificationIntent.PutExtra ("ProtocolTime", intent.GetStringExtra ("ProtocolTime"));	
			// Intents that differ only in extras count as the same PendingIntent, but a different
			// action makes a separate one. Setting the alarm id as the action therefore keeps
			// notifications for separate alarms from overwriting each other's extras.
			notificationIntent.SetAction (intent.Action);

			this.intent = notificationIntent;
			var pendingIntent = PendingIntent.GetActivity (this, 0, notificationIntent, PendingIntentFlags.UpdateCurrent);

			builder = new NotificationCompat.Builder (this);


			builder.SetContentTitle(pc.CommonName);
			builder.SetSmallIcon (Resource.Drawable.ProtocolIcon);
			builder.SetContentText(protocolLabel);
			builder.SetContentInfo ("--:--");
			// Progress starts full, with max and current both at the total seconds. For example,
			// "5 min" would parse to 300 and give SetProgress(300, 300).
			builder.SetProgress(secs, secs, false);
			builder.SetOngoing(true);
			builder.SetContentIntent(pendingIntent);



			Notification n = builder.Build();	

			notificationManager = (NotificationManager)GetSystemService (NotificationService);
			// The duration is passed in milliseconds with a one-second tick; 300 seconds gives
			// 300000 ms.
			CustomTimer t = new CustomTimer (this, this.AlarmId, 1000 * secs, 1000, notificationId, builder, notificationManager);
			t.Start ();

			AddAlarm (t);

			if (btnDict.ContainsKey(AlarmId)) {
				t.SetTimerButton (btnDict [AlarmId]);
			}

			// Each new start brings its own notification to the foreground, in place of any
			// earlier one.
			StartForeground (notificationId, n);

			return StartCommandResult.Sticky;
		}

		// Both branches store the button; the only difference is whether it is attached to a
		// running timer right away.
		public void ApplyButtonToTimer (string alarmId, Button btn) {
			if (timerDict.ContainsKey (alarmId)) {

				timerDict [alarmId].SetTimerButton (btn);
				btnDict[alarmId] = btn; //save for later
			} else {
				btnDict[alarmId] = btn;
			}
		}

		public void AddAlarm (CustomTimer t) {
			if (timerDict.ContainsKey (t.AlarmId))
				timerDict [t.AlarmId].Cancel ();
			timerDict [t.AlarmId] = t;
		}

		public void RemoveAlarm (CustomTimer t) {
			// Only a timer that is still registered is removed; ContainsValue scans every entry.
			if (timerDict.ContainsValue (t)) {
				RemoveAlarm (t.AlarmId);
			}
		}

		// The id must be present, because the indexer on the next line throws KeyNotFoundException
		// for an unknown id.
		public void RemoveAlarm (String alarmId) {

			timerDict [alarmId].Cancel ();
			timerDict.Remove (alarmId);

			if (timerDict.Count == 0) {
				StopForeground (true);
			} else {
				// Another timer is promoted so the service stays in the foreground with a
				// notification that is still live.
				StartForeground (timerDict.First ().Value.NotificationId, timerDict.First ().Value.Notification);
			}

		}

		public void RemoveAllAlarms () {
			foreach (KeyValuePair<string, CustomTimer> t in timerDict) {
				t.Value.Cancel ();
			}
			timerDict.Clear ();
			StopForeground (true);
		}

		public bool Contains (String alarmId) {
			return timerDict.ContainsKey (alarmId);
		}

		public override bool StopService (Intent name)
		{
			// The intent's action is used as the alarm id, in the same way as in OnStartCommand.
			RemoveAlarm (name.Action);
			return base.StopService (name);
		}

		public override void OnDestroy ()
		{
			RemoveAllAlarms ();
			instance = null;
			base.OnDestroy ();
		}
	}
}
