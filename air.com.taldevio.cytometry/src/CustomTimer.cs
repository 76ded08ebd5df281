using Android.OS;
using Android.App;
using Android.Support.V4.App;
using Android.Content;
using Android.Media;
using Android.Widget;

namespace air.com.taldevio.cytometry
{
	/// <summary>
	/// Class to handle the logic for specific protocol timers.
	/// </summary>
	class CustomTimer : CountDownTimer
	{
		private int id;
		public string AlarmId;
		private NotificationManager manager;
		private NotificationCompat.Builder builder;
		/// <summary>
		/// This holds the starting total and is never decreased.
		/// </summary>
		private long totalMillis;
		private Button timerSlideoutBtn;
	
		/// <summary>
		/// Initializes a new instance of the <see cref="air.com.taldevio.cytometry.CustomTimer"/> class.
		/// </summary>
		/// <param name="c">The Android context</param>
		/// <param name="alarmId">Alarm identifier.</param>
		/// <param name="totalTime">Total time.</param>
		/// <param name="interval">Interval.</param>
		/// <param name="id">Identifier.</param>
		/// <param name="b">The Notification builder</param>
		/// <param name="m">The Notification Manager</param>
		/// <param name="btn">The slideout button</param>
		public CustomTimer (Context c, string alarmId, long totalTime, long interval, int id, NotificationCompat.Builder b, NotificationManager m, Button btn = null)
		: base(totalTime, interval) 
		{				
			AlarmId = alarmId;
			this.id = id;
			builder = b;
			manager = m;
			totalMillis = totalTime;
			this.timerSlideoutBtn = btn;
		}

		/// <summary>
		/// Gets or sets the millis remaining.
		/// </summary>
		/// <value>The millis remaining.</value>
		public long MillisRemaining {
			// This returns the starting total, not the time left, and the setter does nothing.
			get{ return totalMillis; }
			set{ }
		}

		/// <summary>
		/// Gets or sets the notification identifier.
		/// </summary>
		/// <value>The notification identifier.</value>
		public int NotificationId {
			get{ return id; }
			set{ }
		}

		/// <summary>
		/// Gets or sets the notification.
		/// </summary>
		/// <value>The notification.</value>
		public Notification Notification {
			get { return builder.Build ();}
			set { }
		}

		/// <summary>
		/// Sets the timer button, for those times when you destroy the slideout and have to remake it
		/// </summary>
		/// <param name="btn">Button.</param>
		public void SetTimerButton(Button btn)
		{
			this.timerSlideoutBtn = btn;
		}

		/// <summary>
		/// Cancel this instance.
		/// </summary>
		public new void Cancel ()
		{
			// The notification is removed before the countdown stops.
			manager.Cancel (id);
			base.Cancel ();
		}

		/// <summary>
		/// Ons the tick.
		/// </summary>
		/// <param name="millis">Millis.</param>
		public override void OnTick (long millis)
		{
			string convertedMillis = TimeFormatter.ConvertMillisToClock (millis);

			builder.SetContentInfo (convertedMillis);

			if (timerSlideoutBtn != null) {
				timerSlideoutBtn.Text = convertedMillis;
			}
            // Both values are cast to int, so durations above about 24.8 days overflow.
            builder.SetProgress((int) totalMillis, (int)millis, false);
			manager.Notify (id, builder.Build ());
		}

		/// <summary>
		/// Ons the finish.
		/// </summary>
		public override void OnFinish ()
		{
			Android.Net.Uri ringTone = RingtoneManager.GetDefaultUri (RingtoneType.Alarm);
			builder.SetSound(ringTone);
			builder.SetContentInfo ("00:00");
            // Max 1 with progress 0 leaves an empty bar on the finished notification.
            builder.SetProgress(1, 0, false);
			builder.SetAutoCancel(true);
			// Clearing ongoing lets the user dismiss it, and auto-cancel removes it when tapped.
			builder.SetOngoing(false);
			Notification notification = builder.Build();
			// Setting Defaults after Build adds vibration to the sound from the builder.
			notification.Defaults = NotificationDefaults.Vibrate;
			
			manager.Notify(id, notification);
		}
	}
}
