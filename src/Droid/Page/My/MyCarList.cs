/*
 * Shows the user's visible cars as pages in an animated pager built on InfoListBase, with a text
 * search and a per-page delete button. Selecting a page stores that car as the shared current car,
 * refreshes car and storyline data on a worker thread behind a progress dialog, and then opens
 * MyCarDetails. When opened from a notification, the car list may be reloaded first and the pager
 * is moved to the car whose id came in the intent. Deleting hides the car through AppData and
 * rebuilds the collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Core;
using Core.BL.Car;
using Core.Resource.Page.Translate.MyCarList;
using Int.Core.Network.Singleton;
using Int.Droid.Controllers.PagerAnimated;
using Int.Droid.Extensions;

namespace Droid.Page.My
{
    [Activity(Label = "MyCarList", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MyCarList : InfoListBase<CarModel>
    {
        TextView _fieldAddCar;
        TextView _buttonAdd;

        protected override int LayoutResource => Resource.Layout.CarList;

        protected override void FindViews()
        {
            base.FindViews();
            _fieldAddCar = FindViewById<TextView>(Resource.Id.c_edFrame);
            _buttonAdd = FindViewById<TextView>(Resource.Id.c_btnAdd);
        }

        protected override void InitViews()
        {
            base.InitViews();
            _fieldAddCar.SetFont(Fonts.QuicksandBold);
            _buttonAdd.SetFont(Fonts.AldrichRegular);

            // The flag is consumed here, before the background work starts, so a later InitViews
            // takes the plain path.
            if (Singleton<AppData>.Instance.FromNotification)
            {
                Singleton<AppData>.Instance.FromNotification = false;

                var car_id = Intent.GetIntExtra("car_id", -1);

                ThreadPool.QueueUserWorkItem(state =>
                {
                    // The reload and re-selection happen only under this condition; when it is
                    // false the pager keeps the collection set up by the base class and no page is
                    // selected.
                    if (Singleton<AppData>.Instance.CarCollections.Any(x => x.IdCar != car_id) || Singleton<AppData>.Instance.CarCollections.Count == 0)
                    {
                        Singleton<AppData>.Instance.ReloadCars(() =>
                        {
                            if (car_id > -1)
                                Singleton<AppData>.Instance.CurrentCarModel =
                                    Singleton<AppData>.Instance.CarCollections.FirstOrDefault(x => x.Id == car_id);

                            // Collection is re-read from VisibleCars on the worker thread, but the
                            // pager itself is only updated on the UI thread.
                            Collection = GetDataCollection();
                            RunOnUiThread(() =>
                            {
                                Pager.UpdateCollection(Collection);
                                PopulateData();
                            });
                        });
                    }

                });
            }
            else
            {
                PopulateData();
            }
        }

        private void PopulateData()
        {
            // IndexOf returns -1 when there is no current car or it is not in the collection, and
            // the pager then stays where it is.
            var idx = Collection.IndexOf(Collection?.FirstOrDefault(x => x?.Id == Singleton<AppData>.Instance.CurrentCarModel?.Id));

            if (idx >= 0)
                Pager.SetCurrentItem(idx, true);
        }

        protected override void HandlerViews()
        {
            base.HandlerViews();
            Pager.SetOnClickEventHandler(HandlePagerItemClickHandler);
            _buttonAdd.Click += ButtonAddCar_Click;
        }

        protected override void RemoveHandlerViews()
        {
        }

        protected override void TranslateViews()
        {
            PageTitle.Text = RMyCarList.Title.ToUpperInvariant();
            _fieldAddCar.Hint = RMyCarList.SearchCar;
            _buttonAdd.Text = RMyCarList.Search;
        }

        protected override IList<CarModel> GetDataCollection()
        {
            // Only cars AppData reports as visible are listed, so a car hidden with the delete
            // button drops out once the collection is rebuilt.
            return Singleton<AppData>.Instance.VisibleCars;
        }

        protected override void InitPage(PageViewHolder pageView, CarModel pageData)
        {
            // The frame string appears twice: upper-cased as the subtitle and as-is in the
            // two-line body text.
            pageView.MainTitle.Text = pageData.Model;
            pageView.Subtitle.Text = pageData.Frame.ToUpperInvariant();
            pageView.MainText.Text = pageData.Frame;
            pageView.ReadMore.Text = Core.Resource.Page.Translate.NewsList.RNewsList.ReadMore.ToUpperInvariant();

            pageView.ReadMore.Visibility = Android.Views.ViewStates.Visible;
            pageView.SubtitleContainer.Visibility = Android.Views.ViewStates.Gone;

            pageView.MainText.SetMaxLines(2);

            pageView.Image.SetScaleType(ImageView.ScaleType.CenterCrop);
            LoadUrl(pageData.Photo, pageView.Image);

            pageView.DeleteButton.Visibility = Android.Views.ViewStates.Visible;
            // Every page gets this handler, so it acts only when the page it was built for is the
            // pager's current item, making a tap delete the car actually on screen.
            pageView.DeleteButton.Click += (sender, e) =>
            {
                if (Collection[Pager.CurrentItem].IdCar == pageData.IdCar)
                    DeleteButton_Click();
            };
        }

        /// <summary>
        /// The progress dialog is shown before the worker starts, and the finally block dismisses
        /// it on the UI thread whether or not CheckForCars throws.
        /// </summary>
        private void HandlePagerItemClickHandler(object sender, PagerAnimatedAdapter<CarModel>.PagerItemClickEventArgs e)
        {
            Singleton<AppData>.Instance.CurrentCarModel = e.PageData;

            ShowDialog();

            ThreadPool.QueueUserWorkItem(
                (_) =>
                {
                    try
                    {
                        Singleton<AppData>.Instance.CheckForCars(Singleton<AppData>.Instance.CurrentCarModel.IdCar);

                        RunOnUiThread(() =>
                        {
							// The IdStoryLine of the first entry after Reverse is passed to
							// CheckForStoryline; a car with no storyline entries skips that check.
							var storyLine = e.PageData.StoryLine;
							storyLine.Reverse();
							var idStoryline = storyLine.FirstOrDefault()?.IdStoryLine;
							if (idStoryline != null)
								Singleton<AppData>.Instance.CheckForStoryline((int)idStoryline);
							InitCollection();
                            this.GoToActivity<MyCarDetails>();
                        });
                    }
                    finally
                    {
                        RunOnUiThread(() =>
                        {
                            DismissDialog();
                        });
                    }
                }
            );
        }

        /// <summary>
        /// The pager removes its active page and passes the removed car to the callback, which
        /// hides it by IdCar and then rebuilds the collection.
        /// </summary>
        private void DeleteButton_Click()
        {
            Pager.RemoveActiveItem<CarModel>((item) =>
            {
                Singleton<AppData>.Instance.HideCar(item.IdCar);
                InitCollection();
            });
        }

        private void ButtonAddCar_Click(object sender, EventArgs e)
        {
            _fieldAddCar.ClearFocus();
            // Collection is the pager's backing list, so it is cleared and refilled in place from
            // VisibleCars.
            Collection.Clear();

            var name = _fieldAddCar.Text?.ToLowerInvariant();

            // A car is kept when the lowercased search text occurs in its model, frame or
            // "FirstName LastName"; for example "ab" keeps a car whose model is "Abc". An empty
            // search text matches every visible car, since every string contains the empty string.
            foreach (var car in Singleton<AppData>.Instance.VisibleCars)
            {
                var fullname = car.FirstName + " " + car.LastName;

                if (!car.Model.ToLowerInvariant().Contains(name) &&
                    !car.Frame.ToLowerInvariant().Contains(name) &&
                    !fullname.ToLowerInvariant().Contains(name))
                    continue;

                Collection.Add(car);
            }

            Pager.UpdateCollection(Collection);
            // The search box is emptied after each search, so the next search starts from
            // VisibleCars again rather than from the filtered list.
            _fieldAddCar.Text = "";
        }
    }
}
