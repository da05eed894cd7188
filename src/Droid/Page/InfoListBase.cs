/*
 * A generic base for paged item screens. FindViews creates an AnimatedPager in code and puts it
 * into the pager frame. InitViews fetches the items from GetDataCollection and gives the pager an
 * adapter. That adapter inflates PagerPage for each page and hands it, wrapped in a
 * PageViewHolder, to the subclass's InitPage. InitCollection fetches again and pushes the new list
 * into the existing pager without replacing the adapter. The home button goes back.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using Core;
using Int.Droid.Controllers.PagerAnimated;
using Int.Droid.Extensions;

namespace Droid.Page
{
    /// <summary>
    /// A screen with a title and a pager of items, one page each, filled by InitPage.
    /// </summary>
    public abstract class InfoListBase<T> : BasePage
    {
        /// <summary>
        /// Holds the views of one PagerPage so that InitPage can fill them by name. A field is null
        /// if the inflated layout lacks its id.
        /// </summary>
        public class PageViewHolder
        {
            public TextView MainTitle, Subtitle, MainText, ReadMore, Name;
            public ImageView Image, DeleteButton;
            public LinearLayout SubtitleContainer, ImageContainer;
        }

        protected TextView PageTitle { get; private set; }
        protected View HomeButton { get; private set; }
        protected View UsersButton { get; private set; }
        protected AnimatedPager<T> Pager { get; private set; }
        /// <summary>
        /// Holds the list last fetched by InitViews or InitCollection, and subclasses may also set
        /// it.
        /// </summary>
        protected IList<T> Collection { get; set; }

        protected abstract IList<T> GetDataCollection();

        protected abstract void InitPage(PageViewHolder pageView, T pageData);

        protected override void FindViews()
        {
            PageTitle = FindViewById<TextView>(Resource.Id.lblTitle);
            HomeButton = FindViewById<View>(Resource.Id.buttonHome);
            UsersButton = FindViewById<View>(Resource.Id.buttonUsers);
            // The pager is built in code, not inflated, so it exists only after FindViews.
            // InitViews and InitCollection depend on that order.
            Pager = new AnimatedPager<T>(this);
            FindViewById<FrameLayout>(Resource.Id.pager).AddView(Pager);
        }

        protected override void InitViews()
        {
            PageTitle.SetFont(Fonts.QuicksandBold);
            Collection = GetDataCollection();
            // Because InitViews also runs on OnNewIntent, this fetches the data again and replaces
            // the whole adapter. Pages are inflated with no parent.
            Pager.Adapter = new PagerAnimatedAdapter<T>(Collection,
                () => LayoutInflater.Inflate(Resource.Layout.PagerPage, null), (page, item) => InitPage(Holder(page), item));
        }

        protected override void HandlerViews() => HomeButton.Click += (sender, e) => GoToBackActivity();

        /// <summary>
        /// Reads the items again and shows them.
        /// </summary>
        protected void InitCollection()
        {
            // Unlike InitViews, this keeps the current adapter and only updates its collection
            // through Pager.UpdateCollection.
            Collection = GetDataCollection();
            Pager.UpdateCollection(Collection);
        }

        /// <summary>
        /// Runs FindViewById on the page each time it is called, so a new holder is built every
        /// time the adapter binds a page.
        /// </summary>
        private static PageViewHolder Holder(View page) => new PageViewHolder
        {
            MainTitle = page.FindViewById<TextView>(Resource.Id.page_title),
            Subtitle = page.FindViewById<TextView>(Resource.Id.page_subtitle),
            SubtitleContainer = page.FindViewById<LinearLayout>(Resource.Id.page_subtitleContainer),
            MainText = page.FindViewById<TextView>(Resource.Id.page_text),
            ReadMore = page.FindViewById<TextView>(Resource.Id.page_readMore),
            Name = page.FindViewById<TextView>(Resource.Id.page_name),
            Image = page.FindViewById<ImageView>(Resource.Id.page_image),
            ImageContainer = page.FindViewById<LinearLayout>(Resource.Id.page_imageContainer),
            DeleteButton = page.FindViewById<ImageView>(Resource.Id.page_delete)
        };
    }
}
