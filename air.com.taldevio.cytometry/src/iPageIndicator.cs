/*
 * Declares indicator styles and the contract for a page indicator bound to a ViewPager, which
 * itself listens for page changes.
 */
using Android.Runtime;
using Android.Support.V4.View;
using System;

namespace air.com.taldevio.cytometry
{
 	public enum IndicatorStyle {
 		None,
 		Triangle,
 		Underline
 	}
 
    /// <summary>
    /// Extending IJavaObject and IDisposable means implementations are Android Java-peered objects.
    /// </summary>
    public interface PageIndicator : Android.Support.V4.View.ViewPager.IOnPageChangeListener, Android.Runtime.IJavaObject, IDisposable {

        void SetViewPager(ViewPager view);

        void SetViewPager(ViewPager view, int initialPosition);

        void SetCurrentItem(int item);

        void SetOnPageChangeListener(ViewPager.IOnPageChangeListener listener);

        /**
         * Notify the indicator that the fragment list has changed.
         */
        void NotifyDataSetChanged();
    }
}
