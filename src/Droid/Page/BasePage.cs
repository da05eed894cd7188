using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Com.Bumptech.Glide;
using Core.Resource.Page.Translate.Cross;
using Int.Droid.Factories.Activity;
using Square.Picasso;

namespace Droid.Page
{
    /// <summary>
    /// The app's screens: the layout is set and its views found, filled, translated and wired once,
    /// when the activity is created (a new Intent fills them again); the handlers are removed and
    /// the wait dialog closed when it is destroyed.
    /// </summary>
    public abstract class BasePage : ComponentActivity
    {
        private ProgressDialog _dialog;

        protected abstract int LayoutResource { get; }

        protected abstract void FindViews();

        protected abstract void InitViews();

        protected abstract void TranslateViews();

        protected abstract void HandlerViews();

        protected abstract void RemoveHandlerViews();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(LayoutResource);
            FindViews();
            InitViews();
            TranslateViews();
            HandlerViews();
        }

        /// <summary>
        /// A push about this screen while it is on top (SingleTop) brings a new Intent: its extras
        /// are read as at the creation.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            Intent = intent;
            InitViews();
        }

        protected override void OnDestroy()
        {
            RemoveHandlerViews();
            DismissDialog();
            base.OnDestroy();
        }

        /// <summary>
        /// A screen already on the back stack is returned to, and the screens above it close.
        /// </summary>
        public void GoToActivity<T>() where T : Activity => StartActivity(new Intent(this, typeof(T)).AddFlags(ActivityFlags.ClearTop));

        public void GoToBackActivity() => Finish();

        public void ShowDialog()
        {
            DismissDialog();
            _dialog = new ProgressDialog(this);
            _dialog.SetMessage(RCross.Wait);
            _dialog.SetCancelable(false);
            _dialog.Show();
        }

        public void DismissDialog()
        {
            _dialog?.Dismiss();
            _dialog = null;
        }

        /// <summary>
        /// A photo on the device, by its file path.
        /// </summary>
        protected void LoadImage(string path, ImageView imageView) =>
            Picasso.With(this).Load(Android.Net.Uri.FromFile(new Java.IO.File(path)))
                .Error(Resource.Drawable.car_image_placeholder).Into(imageView);

        protected void LoadImageWithPlaceholder(string url, ImageView imageView, int placeholder) =>
            Glide.With(this).Load(url).Error(placeholder).Placeholder(placeholder).Into(imageView);

        protected void LoadUrl(string url, ImageView imageView) =>
            LoadImageWithPlaceholder(url, imageView, Resource.Drawable.car_image_placeholder);
    }
}
