/*
 * Reports whether the active network is present, connected and available. It uses a static context
 * that must be assigned before the first read, and the ConnectivityManager is cached after that
 * first read.
 */
using Android.Net;
using Android.Content;
using Android.App;

namespace air.com.taldevio.cytometry
{
    class ConnectivityController
    {
		private static ConnectivityManager connectivityManager;
		private static NetworkInfo netInfo;
		public static Context context;
		public static bool IsNetworkAvailable{
			get {
				if (connectivityManager==null) {
					connectivityManager = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
				}
				// The network info is read again on every call, so the result reflects the current
				// state.
				netInfo = connectivityManager.ActiveNetworkInfo;
				if (netInfo == null) {
					return false;
				} 
				if (netInfo.IsConnected == false){
					return false;
				}
				if (netInfo.IsAvailable == false) {
					return false;
				}

				return true;
			} set {
			}
		}
    }
}
