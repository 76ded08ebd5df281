/*
 * Supplies TabHost tab content as plain empty views with zero minimum width and height; the tag is
 * ignored, so every tab gets the same kind of placeholder view.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;


using Template.Core.Data;

namespace air.com.taldevio.cytometry
{
    public class TabFactory : Java.Lang.Object, TabHost.ITabContentFactory
    {
        private Context mContext;

        public TabFactory(Context context) 
        {
            mContext = context;
        }

        public View CreateTabContent(string tag)
        {
            View v = new View(mContext);

            v.SetMinimumWidth(0);
            v.SetMinimumHeight(0);
            return v;
        }
    }
}
