using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Template.Core.Data;

namespace Shared
{
	/// <summary>
	/// The cart: catalogue numbers in the order they were added, saved through CacheManager on
	/// every change so it is kept from one launch to the next.
	/// </summary>
	public static class ShoppingCart
	{
		/// <summary>
		/// Raised after every change, and after a load from the cache.
		/// </summary>
		public static event Action NotifyOfChange;

		static List<string> items = new List<string> ();

		public static IList<string> Items {
			get { return items; }
		}

		public static bool Contains (string catNo)
		{
			return items.Contains (catNo);
		}

		public static void Add (string catNo)
		{
			items.Add (catNo);
			Changed ();
		}

		/// <summary>
		/// Removes one entry with this catalogue number, if there is one.
		/// </summary>
		public static void Remove (string catNo)
		{
			if (items.Remove (catNo)) {
				Changed ();
			}
		}

		public static void Remove (FC_Product product)
		{
			if (product != null)
				Remove (product.CatNo);
		}

		public static void LoadItemsFromCache ()
		{
			string json = CacheManager.ReadFromCacheAsString (DataCache.ShoppingCart);
			if (json != null)
				items = JsonConvert.DeserializeObject<List<string>> (json) ?? new List<string> ();
			if (NotifyOfChange != null)
				NotifyOfChange ();
		}

		/// <summary>
		/// The cart email: the opening text, then each product once with its link and purchase
		/// link, as ParseModel.GetShareBodyText lists a category's products, then the app text.
		/// </summary>
		public static string GetShareBodyText ()
		{
			string body = Constants.Body;
			foreach (string catNo in items.Distinct ()) {
				FC_Product product = ParseModel.FindProduct (catNo);
				if (product == null)
					continue;
				string url = String.Format (Constants.ShareProductUrl, product.CatNo);
				body += String.Format ("{0} ({1})\n{2}\n", product.AbbName, product.CatNo, url);
				string link = String.Format ("{0}{1}{2}&sku@1={3}&qty1=1&rowId=1",
					Constants.CheckoutDesktopUrl, Constants.CheckoutParams, Constants.ExtraCheckoutParams, product.CatNo);
				body += String.Format ("Purchase link: {0}\n\n", link);
			}
			body += "\n\n" + Constants.ShareAppBody;
			return body;
		}

		static void Changed ()
		{
			CacheManager.SaveObjectToCacheAsJson (items, DataCache.ShoppingCart);
			if (NotifyOfChange != null)
				NotifyOfChange ();
		}
	}
}
