/*
 * Presents several sections of product categories as one flat list, each section being a header
 * row followed by the rows of its own ProductCategoryAdapter. A flat position is mapped by walking
 * mSections in key order and subtracting each section's size, its item count plus one for the
 * header, until the position falls inside a section. GetView and GetProductCategory use this same
 * walk, so the header picked from mHeaders by section number lines up with the order of mSections'
 * keys. A header position maps to no product category.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Widget;
using Android.Views;
using Android.Content;
using Android.Graphics;

using Template.Core.Data;
using Template.Core.BusinessAccess;
using Shared;

namespace air.com.taldevio.cytometry
{
        public class SubcategoryListAdapter : BaseAdapter
        {
            /// <summary>
            /// Source of header views, indexed by section number in the order mSections is
            /// enumerated.
            /// </summary>
            private readonly ArrayAdapter<String> mHeaders;
            /// <summary>
            /// Maps each section title to the adapter that supplies that section's rows.
            /// </summary>
            private readonly Dictionary<string, ProductCategoryAdapter> mSections = new Dictionary<string, ProductCategoryAdapter>();

            /// <summary>
            /// Holds the label of the most recently built header view.
            /// </summary>
            private TextView label;

            /// <summary>
            /// Display density, used to turn the header padding from dp into pixels.
            /// </summary>
            private readonly float mScale;

            public SubcategoryListAdapter(Context c, int layout, int labelId, IList<FC_ProductCategory> items)
            {
                mHeaders = new ArrayAdapter<string>(c, Resource.Layout.subcategory_list_header);
                mScale   = c.Resources.DisplayMetrics.Density;
            }

            // Below this are methods to mimic the existing API of ArrayAdapter<T>
            public override int Count
            {
                // Total rows including headers: for two sections of 2 and 3 items this is (2+1) +
                // (3+1) = 7.
                get { 
                    int res = 0;
                    foreach (ProductCategoryAdapter adapter in mSections.Values)
                    {
                        res += adapter.Count + 1; // add one for header
                    }
                    return res;
                }
            }

            public override Java.Lang.Object GetItem(int position)
            {
                return null;
            }

            public override long GetItemId(int position)
            {
                return 0;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                int sectionnum = 0;

                foreach (String section in mSections.Keys)
                {
                    ProductCategoryAdapter adapter = mSections[section];
                    int size = adapter.Count + 1;

                    // check if position inside this section
                    if (position == 0)
                    {
                        // Padding rounded to whole pixels: at density 2.0, 32 dp gives 64 and 16
                        // dp gives 32.
                        int thirty_two_dp = (int)(32 * mScale + 0.5f);
                        int sixteen_dp = (int)(16 * mScale + 0.5f);
                        // A new header view is built on every call; convertView is not reused.
                        View v = mHeaders.GetView(sectionnum, null, parent);
                        v.SetPadding(sixteen_dp, thirty_two_dp, sixteen_dp, 0);

                        label = v.FindViewById<TextView>(Resource.Id.label);
                        label.SetTextColor(Color.Rgb(127, 127, 127));

                        label.TextSize = Typography.TableSectionHeader.FontSize;

                        return v;
                    }

                    if (position < size)
                    {
                        // Inside this section, one is subtracted for the header row; with sections
                        // of 2 and 3 items, position 4 becomes 4 - 3 = 1 after the first section,
                        // which is item 0 of the second.
                        return adapter.GetView(position - 1, null, parent);
                    }

                    // otherwise jump into next section
                    position -= size;
                    sectionnum++;
                }
                // Positions past the last section fall through to null.
                return null;
            }

            /// <summary>
            /// Same walk as GetView, but a header position returns null instead of a view.
            /// </summary>
            public FC_ProductCategory GetProductCategory(int position)
            {
                foreach (String key in mSections.Keys)
                {
                    ProductCategoryAdapter adapter = mSections[key];
                    int size = adapter.Count + 1;

                    // check if position inside this section
                    if (position == 0)
                        return null;

                    if (position < size)
                        return adapter.GetProductCategory(position - 1);

                    // otherwise jump into next section
                    position -= size;
                }
                return null;
            }

            public string GetProductCategoryId(int position)
            {
                FC_ProductCategory productCategory = GetProductCategory(position);

                // Header and out-of-range positions give an empty string rather than null.
                return productCategory == null ? string.Empty : productCategory.Id;
            }

            public void SetSelectedItem(AdapterView.ItemClickEventArgs args)
            {
                int position = args.Position;

                foreach (String key in mSections.Keys)
                {
                    ProductCategoryAdapter adapter = mSections[key];

                    int size = adapter.Count + 1;

                    // check if position inside this section
                    if (position == 0)
                    {
                        return;
                    }

                    position -= size;
                }
            }
        }
}
