/*
 * A TextView whose height always comes from its content, whatever limit its parent gives. It then
 * copies the measured height into its layout params.
 */
using Android.Content;
using Android.Views;
using Android.Util;
using Android.Widget;

namespace air.com.taldevio.cytometry
{
	public class GridTextView : TextView
	{
		public GridTextView(Context context)
			: base(context)
		{
			Initialize();
		}

		public GridTextView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			Initialize();
		}

		public GridTextView(Context context, IAttributeSet attrs, int defStyle)
			: base(context, attrs, defStyle)
		{
			Initialize();
		}

		void Initialize()
		{

		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			// An unspecified mode lets the text measure at its natural height, whatever constraint
			// the parent passes.
			heightMeasureSpec = MeasureSpec.MakeMeasureSpec(16777215, MeasureSpecMode.Unspecified);
			base.OnMeasure(widthMeasureSpec,heightMeasureSpec);

			// LayoutParameters must already be set, normally by the parent, before the first
			// measure.
			ViewGroup.LayoutParams lp = LayoutParameters;
			lp.Height = this.MeasuredHeight;
			this.LayoutParameters = lp;
		}

	}
}
