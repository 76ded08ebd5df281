#pragma warning disable 1591

namespace air.com.taldevio.cytometry
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public Resource()
		{
		}

		public partial class Animation
		{
			// aapt resource value: 0x7f040000
			public static int shakeway = 2130968576;

			static Animation()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Animation()
			{
			}
		}

		public partial class Attribute
		{
			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Attribute()
			{
			}
		}

		public partial class Drawable
		{
			// aapt resource value: 0x7f020001
			public static int CellDivider = 2130837505;

			// aapt resource value: 0x7f020008
			public static int ProtocolIcon = 2130837512;

			// aapt resource value: 0x7f020009
			public static int RoundedRectangleInBlue = 2130837513;

			// aapt resource value: 0x7f02000a
			public static int RoundedRectangleOutlineInBlue = 2130837514;

			// aapt resource value: 0x7f020000
			public static int cart = 2130837504;

			// aapt resource value: 0x7f020002
			public static int clock = 2130837506;

			// aapt resource value: 0x7f020003
			public static int close = 2130837507;

			// aapt resource value: 0x7f020004
			public static int delete = 2130837508;

			// aapt resource value: 0x7f020005
			public static int dot_multi = 2130837509;

			// aapt resource value: 0x7f020006
			public static int genericBackArrow = 2130837510;

			// aapt resource value: 0x7f020007
			public static int list_view_divider_line = 2130837511;

			// aapt resource value: 0x7f02000b
			public static int share = 2130837515;

			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Drawable()
			{
			}
		}

		public partial class Id
		{
			// aapt resource value: 0x7f090042
			public static int TimerSlideoutHolder = 2131296322;

			// aapt resource value: 0x7f090015
			public static int adBannerImageButton = 2131296277;

			// aapt resource value: 0x7f090003
			public static int adCTAButton = 2131296259;

			// aapt resource value: 0x7f090001
			public static int adDescription = 2131296257;

			// aapt resource value: 0x7f090000
			public static int adHeader = 2131296256;

			// aapt resource value: 0x7f090002
			public static int adImage = 2131296258;

			// aapt resource value: 0x7f090008
			public static int badge_textview = 2131296264;

			// aapt resource value: 0x7f090028
			public static int boldText2 = 2131296296;

			// aapt resource value: 0x7f09002b
			public static int boldText3 = 2131296299;

			// aapt resource value: 0x7f090019
			public static int btn_info_modal_close = 2131296281;

			// aapt resource value: 0x7f090025
			public static int btn_product_grid_cell_cart = 2131296293;

			// aapt resource value: 0x7f090046
			public static int cartDeleteIcon = 2131296326;

			// aapt resource value: 0x7f090044
			public static int cartTableTV = 2131296324;

			// aapt resource value: 0x7f090045
			public static int cartTableTV2 = 2131296325;

			// aapt resource value: 0x7f090007
			public static int cart_icon = 2131296263;

			// aapt resource value: 0x7f09000c
			public static int cart_list = 2131296268;

			// aapt resource value: 0x7f090036
			public static int certOfAnalysisTextView = 2131296310;

			// aapt resource value: 0x7f09000e
			public static int checkout_button = 2131296270;

			// aapt resource value: 0x7f09000a
			public static int content_host = 2131296266;

			// aapt resource value: 0x7f090031
			public static int descriptionTextView = 2131296305;

			// aapt resource value: 0x7f090027
			public static int dotsLinearLayout = 2131296295;

			// aapt resource value: 0x7f090035
			public static int downloadInfoTextView = 2131296309;

			// aapt resource value: 0x7f09000b
			public static int drawer = 2131296267;

			// aapt resource value: 0x7f090004
			public static int drawer_layout = 2131296260;

			// aapt resource value: 0x7f09000d
			public static int email_button = 2131296269;

			// aapt resource value: 0x7f09000f
			public static int feedback_button = 2131296271;

			// aapt resource value: 0x7f090010
			public static int feedback_button_label = 2131296272;

			// aapt resource value: 0x7f09002c
			public static int firstColumnLabel = 2131296300;

			// aapt resource value: 0x7f090037
			public static int footerBibiliography = 2131296311;

			// aapt resource value: 0x7f090018
			public static int fragmentContainer = 2131296280;

			// aapt resource value: 0x7f090049
			public static int gridview = 2131296329;

			// aapt resource value: 0x7f09002d
			public static int handsOnTime = 2131296301;

			// aapt resource value: 0x7f090016
			public static int icon = 2131296278;

			// aapt resource value: 0x7f090014
			public static int indicator = 2131296276;

			// aapt resource value: 0x7f09002e
			public static int introductionHeading = 2131296302;

			// aapt resource value: 0x7f09002f
			public static int introductionText = 2131296303;

			// aapt resource value: 0x7f090017
			public static int label = 2131296279;

			// aapt resource value: 0x7f090026
			public static int lblProductCagtegories = 2131296294;

			// aapt resource value: 0x7f09001d
			public static int literatureDescription = 2131296285;

			// aapt resource value: 0x7f09001c
			public static int literatureHeader = 2131296284;

			// aapt resource value: 0x7f09001e
			public static int literatureImage = 2131296286;

			// aapt resource value: 0x7f09001b
			public static int literatureThumb = 2131296283;

			// aapt resource value: 0x7f090024
			public static int ll_product_grid_cell_colors_container = 2131296292;

			// aapt resource value: 0x7f090009
			public static int menu_share = 2131296265;

			// aapt resource value: 0x7f09003d
			public static int predictiveResultsImage = 2131296317;

			// aapt resource value: 0x7f09003c
			public static int productDescription = 2131296316;

			// aapt resource value: 0x7f09003f
			public static int productGridView = 2131296319;

			// aapt resource value: 0x7f090038
			public static int productId = 2131296312;

			// aapt resource value: 0x7f09003e
			public static int productImage = 2131296318;

			// aapt resource value: 0x7f090032
			public static int productInfoLinearLayout = 2131296306;

			// aapt resource value: 0x7f090034
			public static int productInformationHeading = 2131296308;

			// aapt resource value: 0x7f09003b
			public static int productName = 2131296315;

			// aapt resource value: 0x7f090020
			public static int product_category_switcher = 2131296288;

			// aapt resource value: 0x7f090040
			public static int protocolIconImageView = 2131296320;

			// aapt resource value: 0x7f090043
			public static int protocolsViewRows = 2131296323;

			// aapt resource value: 0x7f090033
			public static int relatedProductsLabel = 2131296307;

			// aapt resource value: 0x7f09003a
			public static int result = 2131296314;

			// aapt resource value: 0x7f090011
			public static int share_app = 2131296273;

			// aapt resource value: 0x7f090012
			public static int share_app_text = 2131296274;

			// aapt resource value: 0x7f090029
			public static int sspTextBold = 2131296297;

			// aapt resource value: 0x7f09002a
			public static int sspTextBold1 = 2131296298;

			// aapt resource value: 0x7f090041
			public static int stepLabel = 2131296321;

			// aapt resource value: 0x7f090047
			public static int subcategoryFragment = 2131296327;

			// aapt resource value: 0x7f090039
			public static int swatches = 2131296313;

			// aapt resource value: 0x7f09001f
			public static int tabHost = 2131296287;

			// aapt resource value: 0x7f090048
			public static int timerButton = 2131296328;

			// aapt resource value: 0x7f090005
			public static int toolbar = 2131296261;

			// aapt resource value: 0x7f090006
			public static int toolbarTitle = 2131296262;

			// aapt resource value: 0x7f090030
			public static int totalTime = 2131296304;

			// aapt resource value: 0x7f09001a
			public static int tv_literature_name = 2131296282;

			// aapt resource value: 0x7f090021
			public static int tv_product_category_cell_name = 2131296289;

			// aapt resource value: 0x7f090023
			public static int tv_product_grid_cell_cat_num = 2131296291;

			// aapt resource value: 0x7f090022
			public static int tv_product_grid_cell_name = 2131296290;

			// aapt resource value: 0x7f090013
			public static int viewpager = 2131296275;

			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Id()
			{
			}
		}

		public partial class Layout
		{
			// aapt resource value: 0x7f030000
			public static int AdScreen = 2130903040;

			// aapt resource value: 0x7f030001
			public static int Base = 2130903041;

			// aapt resource value: 0x7f030005
			public static int FragmentContainer = 2130903045;

			// aapt resource value: 0x7f030009
			public static int LiteratureScreen = 2130903049;

			// aapt resource value: 0x7f03000d
			public static int ProductCategoryRow = 2130903053;

			// aapt resource value: 0x7f03000e
			public static int ProductInfoHeader = 2130903054;

			// aapt resource value: 0x7f03000f
			public static int ProductInfoLayout = 2130903055;

			// aapt resource value: 0x7f030010
			public static int ProductInfoRow = 2130903056;

			// aapt resource value: 0x7f030011
			public static int ProductView = 2130903057;

			// aapt resource value: 0x7f030013
			public static int ProtocolViewFragmentLayout = 2130903059;

			// aapt resource value: 0x7f030012
			public static int ProtocolsViewRow = 2130903058;

			// aapt resource value: 0x7f030014
			public static int ShoppingCartListItem = 2130903060;

			// aapt resource value: 0x7f030018
			public static int TimerView = 2130903064;

			// aapt resource value: 0x7f030002
			public static int categories = 2130903042;

			// aapt resource value: 0x7f030003
			public static int category_cell = 2130903043;

			// aapt resource value: 0x7f030004
			public static int fragment_list_layout = 2130903044;

			// aapt resource value: 0x7f030006
			public static int info_modal = 2130903046;

			// aapt resource value: 0x7f030007
			public static int literature_cell = 2130903047;

			// aapt resource value: 0x7f030008
			public static int literature_row = 2130903048;

			// aapt resource value: 0x7f03000a
			public static int product_category = 2130903050;

			// aapt resource value: 0x7f03000b
			public static int product_category_cell = 2130903051;

			// aapt resource value: 0x7f03000c
			public static int product_grid_cell = 2130903052;

			// aapt resource value: 0x7f030015
			public static int subcategory = 2130903061;

			// aapt resource value: 0x7f030016
			public static int subcategory_list_header = 2130903062;

			// aapt resource value: 0x7f030017
			public static int subcategory_list_item = 2130903063;

			// aapt resource value: 0x7f030019
			public static int viewpager_screen = 2130903065;

			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Layout()
			{
			}
		}

		public partial class String
		{
			// aapt resource value: 0x7f070001
			public static int close = 2131165185;

			// aapt resource value: 0x7f070000
			public static int open = 2131165184;

			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private String()
			{
			}
		}
	}
}
#pragma warning restore 1591
