// Xamarin's generated resource ids of the app (Resources/), as Resource.designer.cs holds them.
namespace Droid
{
    public partial class Resource
    {
        public partial class Dimension
        {
            public const int systemicon_topMargin = 0x7f070000;
            public const int systemicon_width = 0x7f070001;
        }

        public partial class Drawable
        {
            public const int btn_add = 0x7f080000;
            public const int car_image_placeholder = 0x7f080001;
            public const int color_1 = 0x7f080002;
            public const int color_2 = 0x7f080003;
            public const int color_3 = 0x7f080004;
            public const int icon_brackets = 0x7f080005;
            public const int icon_check = 0x7f080006;
            public const int icon_delete = 0x7f080007;
            public const int icon_gears = 0x7f080008;
            public const int icon_home = 0x7f080009;
            public const int icon_users = 0x7f08000a;
            public const int newsPlaceHolderError = 0x7f08000b;
            public const int placeholder = 0x7f08000c;
        }

        public partial class Id
        {
            public const int arrow_layout = 0x7f0a0000;
            public const int arrowBack = 0x7f0a0001;
            public const int bt_login = 0x7f0a0002;
            public const int bt_send = 0x7f0a0003;
            public const int bt_skip = 0x7f0a0004;
            public const int button_preview = 0x7f0a0005;
            public const int button_search_car_list = 0x7f0a0006;
            public const int buttonHome = 0x7f0a0007;
            public const int buttonUsers = 0x7f0a0008;
            public const int c_btnAdd = 0x7f0a0009;
            public const int c_edFrame = 0x7f0a000a;
            public const int carDetails_Image = 0x7f0a000b;
            public const int carDetails_listView = 0x7f0a000c;
            public const int carDetails_Title = 0x7f0a000d;
            public const int civ_userName = 0x7f0a000e;
            public const int desc_title = 0x7f0a000f;
            public const int dot_image_preview = 0x7f0a0010;
            public const int etext_description = 0x7f0a0011;
            public const int field_search = 0x7f0a0012;
            public const int gallery_photo = 0x7f0a0013;
            public const int gallery_photos = 0x7f0a0014;
            public const int image_add = 0x7f0a0015;
            public const int image_preview = 0x7f0a0016;
            public const int iv_image = 0x7f0a0017;
            public const int iv_image_type = 0x7f0a0018;
            public const int iv_lineTop = 0x7f0a0019;
            public const int l_myCar_date = 0x7f0a001a;
            public const int l_myCar_description = 0x7f0a001b;
            public const int l_myCar_model = 0x7f0a001c;
            public const int l_myCar_month = 0x7f0a001d;
            public const int layout_gallery = 0x7f0a001e;
            public const int layout_take_a_photo = 0x7f0a001f;
            public const int lblCarLastAccess = 0x7f0a0020;
            public const int lblLastView = 0x7f0a0021;
            public const int lblTitle = 0x7f0a0022;
            public const int listUsers = 0x7f0a0023;
            public const int llArrowBack = 0x7f0a0024;
            public const int llLastViewContainer = 0x7f0a0025;
            public const int menu_cars = 0x7f0a0026;
            public const int menu_logout = 0x7f0a0027;
            public const int menu_news = 0x7f0a0028;
            public const int news_date = 0x7f0a0029;
            public const int news_photo = 0x7f0a002a;
            public const int news_text = 0x7f0a002b;
            public const int news_title = 0x7f0a002c;
            public const int page_delete = 0x7f0a002d;
            public const int page_image = 0x7f0a002e;
            public const int page_imageContainer = 0x7f0a002f;
            public const int page_name = 0x7f0a0030;
            public const int page_readMore = 0x7f0a0031;
            public const int page_subtitle = 0x7f0a0032;
            public const int page_subtitleContainer = 0x7f0a0033;
            public const int page_text = 0x7f0a0034;
            public const int page_title = 0x7f0a0035;
            public const int pager = 0x7f0a0036;
            public const int pager_page = 0x7f0a0037;
            public const int Rl_360 = 0x7f0a0038;
            public const int text_day_preview = 0x7f0a0039;
            public const int text_description_preview = 0x7f0a003a;
            public const int text_gallery = 0x7f0a003b;
            public const int text_month_preview = 0x7f0a003c;
            public const int text_take_a_photo = 0x7f0a003d;
            public const int text_title = 0x7f0a003e;
            public const int tv_day = 0x7f0a003f;
            public const int tv_error = 0x7f0a0040;
            public const int tv_forgotpass = 0x7f0a0041;
            public const int tv_lastActivity = 0x7f0a0042;
            public const int tv_password = 0x7f0a0043;
            public const int tv_readMore = 0x7f0a0044;
            public const int tv_user = 0x7f0a0045;
            public const int updateUser_email = 0x7f0a0046;
            public const int updateUser_lastAccess = 0x7f0a0047;
            public const int updateUser_name = 0x7f0a0048;
            public const int webView360 = 0x7f0a0049;
        }

        public partial class Layout
        {
            public const int AddStoryline = 0x7f0c0000;
            public const int CarList = 0x7f0c0001;
            public const int CarListAdmin = 0x7f0c0002;
            public const int Dashboard = 0x7f0c0003;
            public const int Gallery = 0x7f0c0004;
            public const int ListBase = 0x7f0c0005;
            public const int Login = 0x7f0c0006;
            public const int MyCarDetails = 0x7f0c0007;
            public const int MyCar_RowElement = 0x7f0c0008;
            public const int MyCar_RowHeader = 0x7f0c0009;
            public const int My_Row_User = 0x7f0c000a;
            public const int NewsDetails = 0x7f0c000b;
            public const int Page_MyPanoramic = 0x7f0c000c;
            public const int Page_Users = 0x7f0c000d;
            public const int PagerPage = 0x7f0c000e;
            public const int Preview = 0x7f0c000f;
            public const int ResetPassword = 0x7f0c0010;
        }
    }
}
