using System;
using Android.App;
using Android.Content;
using Android.Net;

namespace air.com.taldevio.cytometry.extensions
{
    public static class ActivityExtensions
    {
        /// <summary>
        /// Creates the simple alert.
        /// </summary>
        /// <returns>The simple alert.</returns>
        /// <param name="title">Title.</param>
        /// <param name="message">Message.</param>
        public static AlertDialog CreateSimpleAlert(this Activity a, string title, string message)
        {
            var alertDialog = new AlertDialog.Builder(a).Create();

            alertDialog.SetTitle(title);
            alertDialog.SetMessage(message);
            // The OK button only dismisses; callers attach any other action themselves.
            alertDialog.SetButton("OK", (EventHandler<DialogClickEventArgs>)((sender, e) =>
                {
                    alertDialog.Dismiss();
                }));

            return alertDialog;

        }

        /// <summary>
        /// Creates and shows the simple alert.
        /// </summary>
        /// <param name="title">Title.</param>
        /// <param name="message">Message.</param>
        public static void CreateAndShowSimpleAlert(this Activity a, string title, string message)
        {
            a.CreateSimpleAlert(title, message).Show();
        }

        /// <summary>
        /// Check if device is online 
        /// http://goo.gl/EW9Jgp
        /// 
        /// </summary>
        public static bool IsOnline(Activity a)
        {
            ConnectivityManager cm = (ConnectivityManager)a.GetSystemService(Context.ConnectivityService);
            NetworkInfo netInfo = cm.ActiveNetworkInfo;

            // Having no active network reads as offline.
            return netInfo != null && netInfo.IsConnected;
        }
    }
}
