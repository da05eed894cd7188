/*
 * Shows one news item. InitViews sets the fonts and then either fills the views at once from
 * AppData.CurrentNewsModel or, when the screen was opened from a notification, reloads the news on
 * a pool thread. After the reload it selects the item whose Id matches the Intent's news_id and
 * fills the views back on the UI thread. The back arrow and the system back share OnBackPressed,
 * which resets the notification flag and opens the news list when the screen was opened from a
 * notification.
 */
using System.Linq;
using System.Threading;
using Android.App;
using Android.Widget;
using Core;
using Core.Extensions;
using Int.Droid.Extensions;

namespace Droid.Page.News
{
    /// <summary>
    /// One news item: AppData.CurrentNewsModel, or, opened from a push, the item of its news_id
    /// once the news are reloaded.
    /// </summary>
    [Activity(Label = "NewsDetails", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class NewsDetails : BasePage
    {
        private TextView _title, _date, _text;
        private ImageView _photo;
        private RelativeLayout _arrowBack;

        protected override int LayoutResource => Resource.Layout.NewsDetails;

        protected override void FindViews()
        {
            _title = FindViewById<TextView>(Resource.Id.news_title);
            _date = FindViewById<TextView>(Resource.Id.news_date);
            _text = FindViewById<TextView>(Resource.Id.news_text);
            _photo = FindViewById<ImageView>(Resource.Id.news_photo);
            _arrowBack = FindViewById<RelativeLayout>(Resource.Id.llArrowBack);
        }

        protected override void InitViews()
        {
            _title.SetFont(Fonts.QuicksandBold);
            _date.SetFont(Fonts.AldrichRegular);
            _text.SetFont(Fonts.AldrichRegular);
            // The FromNotification flag decides the path, not whether the Intent has a news_id.
            if (!AppData.Instance.FromNotification)
            {
                PopulateData();
                return;
            }

            // With no news_id extra the id is -1. An item with that id would be shown, and
            // otherwise the lookup finds nothing.
            var newsId = Intent.GetIntExtra("news_id", -1);
            // ReloadNews is started from a pool thread, and its callback sets CurrentNewsModel
            // before PopulateData reads it.
            ThreadPool.QueueUserWorkItem(state => AppData.Instance.ReloadNews(() =>
            {
                // FirstOrDefault gives null when no item matches, and PopulateData then leaves the
                // texts empty through its ?. reads.
                AppData.Instance.CurrentNewsModel = AppData.Instance.NewsCollections.FirstOrDefault(x => x.Id == newsId);
                // The callback may run off the UI thread, so the views are filled through
                // RunOnUiThread.
                RunOnUiThread(PopulateData);
            }));
        }

        private void PopulateData()
        {
            var news = AppData.Instance.CurrentNewsModel;
            _title.Text = news?.Title;
            _date.Text = news?.CreatedAt.DateFromEpochSeconds();
            _text.Text = news?.Content;
            // The same drawable is passed as both placeholder and error image, so a slow load and
            // a failed load look the same.
            LoadImageWithPlaceholder(news?.Photo, _photo, Resource.Drawable.newsPlaceHolderError);
        }

        protected override void TranslateViews()
        {
        }

        protected override void HandlerViews() => _arrowBack.Click += ArrowBack_Click;

        protected override void RemoveHandlerViews() => _arrowBack.Click -= ArrowBack_Click;

        private void ArrowBack_Click(object sender, System.EventArgs e) => OnBackPressed();

        /// <summary>
        /// Opened from a push, the back stack does not lead to the list, so the list is opened.
        /// </summary>
        public override void OnBackPressed()
        {
            // The flag is cleared first, so later openings of this screen take the normal path.
            if (AppData.Instance.FromNotification)
            {
                AppData.Instance.FromNotification = false;
                GoToActivity<NewsList>();
            }

            // Finish runs in both branches. From a notification, NewsList is started first, and
            // ClearTop returns to a NewsList already on the back stack.
            Finish();
        }
    }
}
