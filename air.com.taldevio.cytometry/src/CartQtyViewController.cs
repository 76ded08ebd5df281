using Android.Widget;

namespace air.com.taldevio.cytometry
{
	/// <summary>
	/// Used to update cart qty when things change in the cart.
	/// </summary>
    class CartQtyViewController
    {
        /// <summary>
        /// Static state is shared by the whole process, and the view refers to whichever screen
        /// registered last.
        /// </summary>
        static TextView view = null;
        private static int qty;
        public CartQtyViewController()
        {
        }

        public static void SetCartTextView(TextView v)
        {
            view = v;
        }

        public static void SetQuantity(int q)
        {
            qty = q;
            // SetCartTextView has to have been called first, or this line throws.
            view.Text = "(" + q.ToString() + ")";
        }

        public static int GetQuantity()
        {
            return qty;
        }
    }
}
