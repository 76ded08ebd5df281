/*
 * Converts lists of ParseObject query results into typed model lists, with one static method per
 * model type. Each method builds a new List by calling ToObject on every element in input order.
 * The methods share no state and can be called in any order. The instance constructor adds
 * nothing, since every converter is static.
 */
using System.Collections.Generic;
using Parse;
using Template.Core.Data;

namespace Template.Core.DataAccess
{
    internal class DataServiceHelper
    {
        public DataServiceHelper()
		{
		}

		#region Internals

		/// <summary>
		/// The output has the same length and order as the input: result element i comes from
		/// input[i], and duplicates are kept. An empty list yields an empty list, and a null list
		/// throws as soon as foreach begins enumerating.
		/// </summary>
		internal static IList<FC_Ad> ToAds(IList<ParseObject> input)
		{
			// Each call creates a new list, so callers can change the result without affecting the
			// input list.
			var result = new List<FC_Ad>();

			foreach (var item in input) {
				// If ToObject throws for any element, the exception propagates and the partial
				// result is discarded.
				var obj = item.ToObject<FC_Ad> ();

                result.Add (obj);
			}

			return result;
		}

		/// <summary>
		/// Uses the same one-to-one, order-preserving mapping as ToAds, as does every converter
		/// below; only the target type differs.
		/// </summary>
		internal static IList<FC_Category> ToCategories(IList<ParseObject> input)
		{
			var result = new List<FC_Category>();

			foreach (var item in input) {
				var obj = item.ToObject<FC_Category> ();

                result.Add (obj);
			}

			return result;
		}

		internal static IList<FC_Component> ToComponents(IList<ParseObject> input)
		{
			var result = new List<FC_Component>();

			foreach (var item in input) {
				var obj = item.ToObject<FC_Component> ();

				result.Add (obj);
			}

			return result;
		}

		internal static IList<FC_Instrument> ToInstruments(IList<ParseObject> input)
		{
			var result = new List<FC_Instrument>();

			foreach (var item in input) {
				var obj = item.ToObject<FC_Instrument> ();

                result.Add (obj);
			}

			return result;
		}

		internal static IList<FC_Literature> ToLiterature(IList<ParseObject> input)
		{
			var result = new List<FC_Literature>();

			foreach (var item in input) {
				var obj = item.ToObject<FC_Literature> ();

                result.Add (obj);
			}

			return result;
		}

		internal static IList<FC_Material> ToMaterials(IList<ParseObject> input)
		{
			var result = new List<FC_Material>();

			foreach (var item in input) {
				var obj = item.ToObject<FC_Material> ();

                result.Add (obj);
			}

			return result;
		}

		internal static IList<FC_PredictiveImage> ToPredictiveImages(IList<ParseObject> input)
		{
			var result = new List<FC_PredictiveImage>();

			foreach (var item in input) {
				var obj = item.ToObject<FC_PredictiveImage> ();

				result.Add (obj);
			}

			return result;
		}

		internal static IList<FC_Product> ToProducts(IList<ParseObject> input)
		{
			var result = new List<FC_Product>();

			foreach (var item in input) {
				var obj = item.ToObject<FC_Product> ();

				result.Add (obj);
			}

			return result;
		}

		internal static IList<FC_ProductImage> ToProductImages(IList<ParseObject> input)
		{
			var result = new List<FC_ProductImage>();

			foreach (var item in input) {
				var obj = item.ToObject<FC_ProductImage> ();

				result.Add (obj);
			}

			return result;
		}

		internal static IList<FC_Protocol> ToProtocols(IList<ParseObject> input)
		{
			var result = new List<FC_Protocol>();

			foreach (var item in input) {
				var obj = item.ToObject<FC_Protocol> ();

				result.Add (obj);
			}

			return result;
		}

		internal static IList<FC_ProtocolIcon> ToProtocolIcons(IList<ParseObject> input)
		{
			var result = new List<FC_ProtocolIcon>();

			foreach (var item in input) {
				var obj = item.ToObject<FC_ProtocolIcon> ();

				result.Add (obj);
			}

			return result;
		}

		/// <summary>
		/// For example, three input rows give three FC_ProductCategory objects in the same order.
		/// </summary>
		internal static IList<FC_ProductCategory> ToProductCategories(IList<ParseObject> input)
		{
			var result = new List<FC_ProductCategory>();

			foreach (var item in input) {
				var obj = item.ToObject<FC_ProductCategory> ();

				result.Add (obj);
			}

			return result;
		}

		#endregion
    }
}
