/*
 * Lists the protocol steps of a product category as rows and drives per-step timers through
 * AlarmService. The category comes from the fragment's arguments; OnViewCreated starts the alarm
 * service if it has no instance yet, then looks up the sorted steps by ProtocolId and builds a row
 * per step. Steps without a time show a cached icon chosen by device type and density; timed steps
 * show a clock that starts or stops an alarm keyed by category Id, "_" and step Index, and a row
 * whose alarm is already running gets its timer button reattached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.App;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Graphics;
using Android.Widget;
using Shared;
using Template.Core.BusinessAccess;
using Template.Core.Data;

namespace air.com.taldevio.cytometry
{
	public class ProtocolViewFragment : Android.Support.V4.App.Fragment
	{
		Activity activity;
		Context context;
		IEnumerable<FC_Protocol> steps;
		LinearLayout listContainer;
		AlarmService alarmService;

		public ProtocolViewFragment()
		{
		}

		public static ProtocolViewFragment CreateInstance(FC_ProductCategory category)
		{
			var fragment = new ProtocolViewFragment();

			var args = new Bundle ();
			args.PutString ("category", category.SerializeToXmlString ());
			fragment.Arguments = args;
			return fragment;
		}

		protected FC_ProductCategory productCategory {
			get {
				// Deserialized from the XML argument on every access, including inside the click
				// handlers.
				return Arguments.GetString ("category", string.Empty).DeserializeXmlString<FC_ProductCategory> ();
			}
		}
		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate (Resource.Layout.ProtocolViewFragmentLayout, null);
			return view;
		}

		public override void OnViewCreated (View view, Bundle savedInstanceState)
		{
			base.OnViewCreated (view, savedInstanceState);

			Metrics.TrackScreen (Constants.ProtocolsScreen);
			activity = this.Activity;
			context = this.Activity.BaseContext;
			alarmService = AlarmService.Instance;
			if (alarmService == null) {
				// StartService returns before the service runs, so Instance can still be null when
				// the rows are built; CreateRowView reads Instance again for each row.
				this.context.StartService (new Intent (this.context, typeof(AlarmService)));
			}
			listContainer = view.FindViewById<LinearLayout> (Resource.Id.protocolsViewRows);
			// With no ProtocolId nothing is added, not even the error message.
			if (productCategory.ProtocolId != null) {
				if (ParseModel.SortedProtocols.ContainsKey (productCategory.ProtocolId)) {
					steps = ParseModel.SortedProtocols [productCategory.ProtocolId];
					foreach (FC_Protocol p in steps) {
						listContainer.AddView (CreateRowView (p));
					}
				} else {
					TextView errorMessageView = new TextView (view.Context);
					errorMessageView.Text = "Couldn't find protocols!";
					errorMessageView.SetFontStyle (Typography.Body);
					listContainer.AddView (errorMessageView);
				}
			}
		}

		protected View CreateRowView (FC_Protocol p)
		{
			View rowView = activity.LayoutInflater.Inflate (Resource.Layout.ProtocolsViewRow, null);
			TextView stepLabel = rowView.FindViewById<TextView> (Resource.Id.stepLabel);
			stepLabel.SetFontStyle (Typography.Body);
		
			stepLabel.SetText(Html.FromHtml(p.Label.ConvertAll ()), TextView.BufferType.Spannable);

			ViewGroup timerSlideoutHolder = rowView.FindViewById<ViewGroup> (Resource.Id.TimerSlideoutHolder);
			alarmService = AlarmService.Instance;

			ImageView icon = rowView.FindViewById<ImageView> (Resource.Id.protocolIconImageView);

			if (p.ProtocolIcon != null) {
				// A step with no time gets a static, non-clickable icon. Phones use PhoneIcon,
				// high-density tablets TabletRetinaIcon, other tablets TabletIcon. A cache miss
				// leaves the icon empty.
				if ((p.Time == string.Empty) || (p.Time == null)) {
					ReadOnlyParseFile iconFile;
					if (ParseModel.isPhone) {
						iconFile = p.ProtocolIcon.PhoneIcon;
					} else if (ParseModel.density == Constants.HIGH_DENSITY) {
						iconFile = p.ProtocolIcon.TabletRetinaIcon;
					} else {
						iconFile = p.ProtocolIcon.TabletIcon;
					}
					byte[] rawImageData = ParseModel.fileService.ReadRawFromCache (iconFile.Name);
					if (rawImageData != null) {
						var imageBitmap = BitmapFactory.DecodeByteArray (rawImageData, 0, rawImageData.Length);
						icon.SetImageBitmap (imageBitmap);
					}
					icon.Clickable = false;
				} else {
					icon.SetImageResource (Resource.Drawable.clock);
					icon.Clickable = true;
					if (alarmService != null) {
						// The alarm key joins category Id and step Index, e.g. Id "abc" and Index
						// 3 give "abc_3". The same key is used to start, find, stop and bind the
						// timer.
						if (alarmService.Contains (productCategory.Id + "_" + p.Index)) {
							LinearLayout r = (LinearLayout)activity.LayoutInflater.Inflate (Resource.Layout.TimerView, null, false);
							Button timerButton = r.FindViewById<Button> (Resource.Id.timerButton);
							// The button is detached from its inflated parent because a view can
							// have only one parent before it is added to the slide-out holder.
							r.RemoveView (timerButton);
							r.Dispose ();
							timerButton.SetFontStyle (Typography.Body);
							timerButton.SetTextColor (Color.White);
							timerSlideoutHolder.AddView (timerButton);
							alarmService.ApplyButtonToTimer (productCategory.Id + "_" + p.Index, timerButton);
						} else {
							Animation animation = AnimationUtils.LoadAnimation (context, Resource.Animation.shakeway);
							// Next(8) yields 0 to 7, so duration and start offset shift by -4 to
							// +3 ms, e.g. 6 gives +2, making the clocks shake out of step.
							animation.Duration += -4 + new Random ().Next (8);
							animation.StartOffset = -4 + new Random ().Next (8);
							animation.FillAfter = true;
							icon.StartAnimation (animation);
						}
					} else {
						Animation animation = AnimationUtils.LoadAnimation (context, Resource.Animation.shakeway);
						animation.Duration += -4 + new Random ().Next (8);
						animation.StartOffset = -4 + new Random ().Next (8);
						animation.FillAfter = true;
						icon.StartAnimation (animation);
					}

					icon.Click += delegate {
						icon.ClearAnimation ();
						// A running alarm is stopped and its button removed; otherwise a new timer
						// button is shown and the service is started with the step's data and the
						// key as its action.
						if (alarmService != null && alarmService.Contains (productCategory.Id + "_" + p.Index)) {
							alarmService.RemoveAlarm (productCategory.Id + "_" + p.Index);
							timerSlideoutHolder.RemoveAllViews ();
							Metrics.TrackAction (Constants.UIAction, "Timer Button Touch", "Stop");
						} else {
							Metrics.TrackAction (Constants.UIAction, "Timer Button Touch", "Start");
							LinearLayout r = (LinearLayout)activity.LayoutInflater.Inflate (Resource.Layout.TimerView, null, false);
							Button timerButton = r.FindViewById<Button> (Resource.Id.timerButton);
							r.RemoveView (timerButton);
							r.Dispose ();
							timerButton.SetFontStyle (Typography.Body);
							timerButton.SetTextColor (Color.White);
							timerSlideoutHolder.AddView (timerButton);

							var intent = new Intent (context, typeof(AlarmService));
							intent.PutExtra ("View", "ProtocolView");
							intent.PutExtra ("ProductCategoryId", productCategory.Id);
							intent.PutExtra ("ProtocolLabel", p.Label);
							intent.PutExtra ("ProtocolId", p.ProtocolId);
							intent.PutExtra ("ProtocolOrder", p.Index.ToString ());
							intent.PutExtra ("ProtocolTime", p.Time);
							intent.SetAction (productCategory.Id + "_" + p.Index);
							context.StartService (intent);

							// Instance is read again after the start request; if it is still null
							// the new button is not bound to a timer here.
							alarmService = AlarmService.Instance;
							if (alarmService != null) {
								alarmService.ApplyButtonToTimer (productCategory.Id + "_" + p.Index, timerButton);
							}
						}
					};
				}
			}
			return rowView;
		}
	}
}
