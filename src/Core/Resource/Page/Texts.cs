// The text classes that the screens read: each member is the text of the same key in the text resource.
namespace Core.Resource.Page
{
    /// <summary>
    /// Every property in this file is expression-bodied, so its text is looked up in
    /// TranslateHelper.Default on every read and never stored in the class.
    /// </summary>
    public static class RAddStoryline
    {
        /// <summary>
        /// Each key is the class name, a dot and the member name. If a member is renamed, its key
        /// string has to stay matched to the text resource, or the lookup misses.
        /// </summary>
        public static string AddLine => TranslateHelper.Default["RAddStoryline.AddLine"];
        public static string CameraPermission => TranslateHelper.Default["RAddStoryline.CameraPermission"];
        public static string Description => TranslateHelper.Default["RAddStoryline.Description"];
        public static string Gallery => TranslateHelper.Default["RAddStoryline.Gallery"];
        public static string Preview => TranslateHelper.Default["RAddStoryline.Preview"];
        public static string StoragePermission => TranslateHelper.Default["RAddStoryline.StoragePermission"];
        public static string StorylinePreview => TranslateHelper.Default["RAddStoryline.StorylinePreview"];
        public static string TakeAPhoto => TranslateHelper.Default["RAddStoryline.TakeAPhoto"];
    }

    public static class RAdmin
    {
        public static string DataUploadFail => TranslateHelper.Default["RAdmin.DataUploadFail"];
        /// <summary>
        /// The key is spelled Succes, as the property is, and it must match the resource's key
        /// exactly.
        /// </summary>
        public static string DataUploadSucces => TranslateHelper.Default["RAdmin.DataUploadSucces"];
        public static string LastActivity => TranslateHelper.Default["RAdmin.LastActivity"];
        public static string LastViewed => TranslateHelper.Default["RAdmin.LastViewed"];
        public static string LimitOfImages => TranslateHelper.Default["RAdmin.LimitOfImages"];
        public static string NoDescAdded => TranslateHelper.Default["RAdmin.NoDescAdded"];
        public static string NoImagesAdded => TranslateHelper.Default["RAdmin.NoImagesAdded"];
        public static string UsersTitle => TranslateHelper.Default["RAdmin.UsersTitle"];
    }

    public static class RErrors
    {
        public static string Internet => TranslateHelper.Default["RErrors.Internet"];
        /// <summary>
        /// ResetPassword shows MessageError as a toast when the email field is empty or holds only
        /// whitespace.
        /// </summary>
        public static string MessageError => TranslateHelper.Default["RErrors.MessageError"];
        public static string Server => TranslateHelper.Default["RErrors.Server"];
    }

    public static class RMyCarDescription
    {
        public static string CarDetailsAdmin => TranslateHelper.Default["RMyCarDescription.CarDetailsAdmin"];
        /// <summary>
        /// MyWebViewClient shows Load360Error as a toast when the panorama web view fails to load
        /// on Android 23 or later.
        /// </summary>
        public static string Load360Error => TranslateHelper.Default["RMyCarDescription.Load360Error"];
        public static string ReadMore => TranslateHelper.Default["RMyCarDescription.ReadMore"];
        /// <summary>
        /// Title and ReadMore share names with members of RMyCarList and RNewsList, but they read
        /// different keys because the class name is part of each key.
        /// </summary>
        public static string Title => TranslateHelper.Default["RMyCarDescription.Title"];
    }

    public static class RPopup
    {
        public static string BodyText => TranslateHelper.Default["RPopup.BodyText"];
        public static string Cancel => TranslateHelper.Default["RPopup.Cancel"];
        public static string Ok => TranslateHelper.Default["RPopup.Ok"];
    }
}

namespace Core.Resource.Page.Translate.Cross
{
    /// <summary>
    /// RCross and the classes below sit in their own namespaces under Translate, so each caller
    /// imports the one it needs, as BasePage does to read RCross.Wait.
    /// </summary>
    public static class RCross
    {
        public static string ErrorCallBackServer => TranslateHelper.Default["RCross.ErrorCallBackServer"];
        public static string ErrorInternet => TranslateHelper.Default["RCross.ErrorInternet"];
        public static string ErrorSerialization => TranslateHelper.Default["RCross.ErrorSerialization"];
        /// <summary>
        /// Wait is the message of the non-cancelable progress dialog that BasePage.ShowDialog
        /// opens.
        /// </summary>
        public static string Wait => TranslateHelper.Default["RCross.Wait"];
    }
}

namespace Core.Resource.Page.Translate.Login
{
    public static class RLogin
    {
        public static string Email => TranslateHelper.Default["RLogin.Email"];
        public static string Forgot => TranslateHelper.Default["RLogin.Forgot"];
        public static string LoginButton => TranslateHelper.Default["RLogin.LoginButton"];
        public static string Password => TranslateHelper.Default["RLogin.Password"];
        public static string SkipButton => TranslateHelper.Default["RLogin.SkipButton"];
    }
}

namespace Core.Resource.Page.Translate.MyCarList
{
    public static class RMyCarList
    {
        public static string CarList => TranslateHelper.Default["RMyCarList.CarList"];
        public static string Search => TranslateHelper.Default["RMyCarList.Search"];
        public static string SearchCar => TranslateHelper.Default["RMyCarList.SearchCar"];
        public static string Title => TranslateHelper.Default["RMyCarList.Title"];
    }
}

namespace Core.Resource.Page.Translate.NewsList
{
    public static class RNewsList
    {
        /// <summary>
        /// RNewsList.ReadMore is a different key from RMyCarDescription.ReadMore, so the news list
        /// and the car description can word it differently.
        /// </summary>
        public static string ReadMore => TranslateHelper.Default["RNewsList.ReadMore"];
        public static string Title => TranslateHelper.Default["RNewsList.Title"];
    }
}
