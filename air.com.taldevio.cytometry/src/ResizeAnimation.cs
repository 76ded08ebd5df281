using Android.Views;
using Android.Views.Animations;

namespace air.com.taldevio.cytometry
{
	/// <summary>
	/// Animation to animate sliding transitions in the view. 
	/// </summary>
	public class ResizeAnimation : Animation
	{
		private View mView;
		private float mToHeight;
		private float mFromHeight;
		
		private float mToWidth;
		private float mFromWidth;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="air.com.taldevio.cytometry.ResizeAnimation"/> class.
		/// </summary>
		/// <param name="v">The view.</param>
		/// <param name="fromWidth">From width.</param>
		/// <param name="fromHeight">From height.</param>
		/// <param name="toWidth">To width.</param>
		/// <param name="toHeight">To height.</param>
		public ResizeAnimation(View v, float fromWidth, float fromHeight, float toWidth, float toHeight)
		{
			mToHeight = toHeight;
			mToWidth = toWidth;
			mFromHeight = fromHeight;
			mFromWidth = fromWidth;
			mView = v;
			// The animation always lasts one second.
			Duration = 1000;
			
		}
		
		protected override void ApplyTransformation(float interpolatedTime, Transformation t)
		{
			// This interpolates linearly. Halfway through, going from 100 to 300 gives 200.
			float height = (mToHeight - mFromHeight) * interpolatedTime + mFromHeight;
			float width = (mToWidth - mFromWidth) * interpolatedTime + mFromWidth;
			
			var p = mView.LayoutParameters;
			// Sizes are truncated to whole pixels.
			p.Height = (int) height;
			p.Width = (int) width;
			
			mView.LayoutParameters = p;
			// RequestLayout makes each frame's new size take effect on the next layout pass.
			mView.RequestLayout ();
		}
	}
}
