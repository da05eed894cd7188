/*
 * Lists the news items held in AppData as pages in the animated pager from InfoListBase, opening
 * on the news item currently selected. Tapping a page stores it as the current news item and opens
 * NewsDetails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Widget;
using Core;
using Core.BL;
using Core.Resource.Page.Translate.NewsList;
using Int.Core.Network.Singleton;
using Int.Droid.Controllers.PagerAnimated;

namespace Droid.Page.News
{
	[Activity(Label = "NewsList", ScreenOrientation = ScreenOrientation.Portrait)]
	public class NewsList : InfoListBase<NewsModel>
	{
		protected override int LayoutResource => Resource.Layout.ListBase;

		protected override void InitViews()
		{
			base.InitViews();

			// Reopens the pager on the previously selected news item; -1 when none is selected or
			// it is missing, leaving the first page shown.
			var idx = Collection.IndexOf(Collection?.FirstOrDefault(x => x?.Id == Singleton<AppData>.Instance.CurrentNewsModel?.Id));

			if (idx >= 0)
				Pager.SetCurrentItem(idx, true);
		}

		protected override void HandlerViews()
		{
			base.HandlerViews();
			Pager.SetOnClickEventHandler(HandlePagerItemClickHandler);
		}

		protected override void RemoveHandlerViews()
		{
		}

		protected override void TranslateViews() => PageTitle.Text = RNewsList.Title.ToUpperInvariant();

		protected override IList<NewsModel> GetDataCollection() => Singleton<AppData>.Instance.NewsCollections;

		protected override void InitPage(PageViewHolder pageView, NewsModel pageData)
		{
			pageView.MainTitle.Text = pageData.Title;
			pageView.MainText.Text = pageData.Content;

			pageView.ReadMore.Text = RNewsList.ReadMore.ToUpperInvariant();
			pageView.ReadMore.Visibility = Android.Views.ViewStates.Visible;

			pageView.SubtitleContainer.Visibility = Android.Views.ViewStates.Gone;

			pageView.MainText.SetMaxLines(2);

			// The image container keeps its width and height but gets new parameters with a layout
			// weight of 56, which decides its share of the page in the parent LinearLayout.
			var lp = (LinearLayout.LayoutParams)pageView.ImageContainer.LayoutParameters;

			pageView.ImageContainer.LayoutParameters = new LinearLayout.LayoutParams(lp.Width, lp.Height, 56f);

			pageView.Image.SetScaleType(ImageView.ScaleType.CenterCrop);

			LoadImageWithPlaceholder(pageData.Photo, pageView.Image, Resource.Drawable.newsPlaceHolderError);
		}

		/// <summary>
		/// The selected item is passed to NewsDetails only through the shared AppData singleton,
		/// not through the intent.
		/// </summary>
		private void HandlePagerItemClickHandler(object sender, PagerAnimatedAdapter<NewsModel>.PagerItemClickEventArgs e)
		{
			Singleton<AppData>.Instance.CurrentNewsModel = e.PageData;
			this.GoToActivity<NewsDetails>();
		}
	}
}
