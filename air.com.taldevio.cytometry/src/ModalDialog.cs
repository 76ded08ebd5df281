/*
 * A dialog that dismisses itself on any touch and then still passes the event on for normal
 * handling.
 */
using Shared;
using Android.Content;
using Android.App;
using Android.OS;
using Android.Views;

namespace air.com.taldevio.cytometry
{
	class ModalDialog : Dialog
	{

		public ModalDialog(Android.Content.Context c, int style): base (c, style){
			
		}
		public override bool DispatchTouchEvent(MotionEvent ev)
		{
			Dismiss();
			return base.DispatchTouchEvent(ev);
		}
	}
}
