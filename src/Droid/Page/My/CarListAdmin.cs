/*
 * Admin list of all cars, shown as animated pager pages, with a text search over model, frame and
 * owner name. When opened from a notification, it reloads cars on a thread-pool thread if needed,
 * selects the car given by the "car_id" intent extra and refreshes the pager on the UI thread.
 * Otherwise it scrolls straight to AppData's current car. Tapping a page makes that car current,
 * checks its newest storyline in the background, then opens MyCarDetails. The home button logs out
 * to Login.
 */
using System;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content.PM;
using Android.Widget;
using Core;
using Core.BL.Car;
using Core.Resource.Page.Translate;
using Core.Resource.Page.Translate.MyCarList;
using Int.Core.Network.Singleton;
using Int.Droid.Extensions;

namespace Droid.Page.My
{
    [Activity(Label = "CarListAdmin",ScreenOrientation = ScreenOrientation.Portrait)]
    public class CarListAdmin : InfoListBase<CarModel>
    {
        private TextView _fieldSearch;
        private TextView _buttonSearch;
        
        protected override int LayoutResource => Resource.Layout.CarListAdmin;

        protected override void FindViews()
        {
            base.FindViews();
            _fieldSearch = FindViewById<TextView>(Resource.Id.field_search);
            _buttonSearch = FindViewById<TextView>(Resource.Id.button_search_car_list);
        }

        protected override void InitViews()
        {
            base.InitViews();
            _fieldSearch.SetFont(Fonts.QuicksandBold);
            _buttonSearch.SetFont(Fonts.AldrichRegular);

            if (AppData.Instance.FromNotification)
            {
                // Clearing the flag first makes the notification handling run once; later inits
                // take the plain PopulateData path.
                AppData.Instance.FromNotification = false;
                // A missing "car_id" extra yields -1, which the check below treats as "keep
                // the current car".
                var car_id = Intent.GetIntExtra("car_id", -1);
                ThreadPool.QueueUserWorkItem(state =>
                {
                    // Reloads when the list is empty or any car's IdCar differs from car_id.
                    // Example: cars with IdCar 5 and 7 and car_id 5 reload, a single car with
                    // IdCar 5 does not, and car_id -1 reloads whenever the list is empty or
                    // non-empty. Without a reload, nothing is repopulated or scrolled.
                    if (AppData.Instance.CarCollections.Any(x => x.IdCar != car_id) ||
                        AppData.Instance.CarCollections.Count == 0)
                    {
                        AppData.Instance.ReloadCars(() =>
                        {
                            // Picks the car whose Id equals car_id. FirstOrDefault leaves
                            // CurrentCarModel null when no car matches.
                            if (car_id > -1)
                                AppData.Instance.CurrentCarModel =
                                    AppData.Instance.CarCollections.FirstOrDefault(x => x.Id == car_id);

                            // The collection is replaced on the worker thread, but the pager
                            // update and scroll run on the UI thread.
                            Collection = GetDataCollection();
                            RunOnUiThread(() =>
                            {
                                Pager.UpdateCollection<CarModel>(Collection);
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

        /// <summary>
        /// IndexOf gives -1 when no page matches the current car, or when no car is current, and
        /// then the pager stays where it is.
        /// </summary>
        private void PopulateData()
        {
            var index = Collection.IndexOf(Collection?.FirstOrDefault(x => x?.Id == AppData.Instance.CurrentCarModel?.Id));
            if(index >=0)
                Pager.SetCurrentItem(index,true);
        }

        protected override void HandlerViews()
        {
            HomeButton.Click += _homeButton_Click;
            Pager.SetOnClickEventHandler<CarModel>(HandlePagerItemClickHandler);
            // The search button is wired to ButtonAddCar_Click, which performs the search.
            _buttonSearch.Click += ButtonAddCar_Click;
            UsersButton.Click += _usersButton_Click;
        }

        protected override void RemoveHandlerViews()
        {
            HomeButton.Click -= _homeButton_Click;
            _buttonSearch.Click -= ButtonAddCar_Click;
            UsersButton.Click -= _usersButton_Click;
        }

        protected override void TranslateViews()
        {
            PageTitle.Text = RMyCarList.CarList;
            _fieldSearch.Hint = RMyCarList.SearchCar;
            _buttonSearch.Text = RMyCarList.Search;
        }

        /// <summary>
        /// The base pager class takes its pages from here. AppData.Instance.CarCollections is the
        /// live car list after each reload.
        /// </summary>
        protected override System.Collections.Generic.IList<CarModel> GetDataCollection()
        {
            return AppData.Instance.CarCollections;
        }

        /// <summary>
        /// Fills one pager page. Frame is upper-cased directly, while the owner names are
        /// null-safe. The description is capped at two lines and the photo is cropped to fill the
        /// image view.
        /// </summary>
        protected override void InitPage(PageViewHolder pageView, CarModel pageData)
        {
            pageView.MainTitle.Text = pageData.Model;
            pageView.Subtitle.Text = pageData.Frame.ToUpperInvariant();
            pageView.MainText.Text = pageData.Description;
            pageView.Name.Text =
                $"{pageData.FirstName?.ToUpperInvariant()} {pageData.LastName?.ToUpperInvariant()}";
            pageView.Name.Visibility = Android.Views.ViewStates.Visible;
            pageView.MainText.SetMaxLines(2);
            pageView.Image.SetScaleType(ImageView.ScaleType.CenterCrop);
            LoadUrl(pageData.Photo, pageView.Image);
        }

        private void HandlePagerItemClickHandler(object sender, Int.Droid.Controllers.PagerAnimated.PagerAnimatedAdapter<CarModel>.PagerItemClickEventArgs e)
        {
            AppData.Instance.CurrentCarModel = e.PageData;
            // The StoryLine list is reversed in place; InitCollection reads the cars again before
            // the next click, so each click reverses a list in stored order.
            var storyLine = e.PageData.StoryLine;
            storyLine.Reverse();
            var firstStoryLine = storyLine.FirstOrDefault();

            // The progress dialog is shown before the background work. Its dismissal is queued in
            // finally, so it closes whether or not CheckForStoryline throws.
            ShowDialog();
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    if(firstStoryLine!=null)
                        AppData.Instance.CheckForStoryline(firstStoryLine.IdStoryLine);
                    RunOnUiThread(() =>
                    {
                        // Collection is reinitialised on the UI thread before navigating, so this
                        // page shows fresh data when the user returns.
                        InitCollection();
                        this.GoToActivity<MyCarDetails>();
                    });
                }
                finally
                {
                    RunOnUiThread(DismissDialog);
                }
            });
        }

        /// <summary>
        /// Filters in place: the pager collection is emptied and refilled with cars whose
        /// lower-cased model, frame or "First Last" name contains the lower-cased query.
        /// </summary>
        private void ButtonAddCar_Click(object sender, EventArgs e)
        {
            _fieldSearch.ClearFocus();
            // AppData.Instance.CarCollections builds a new list on each read, so clearing
            // Collection leaves the cars enumerated below in place.
            Collection.Clear();

            var query = _fieldSearch.Text?.ToLowerInvariant();

            foreach (var car in AppData.Instance.CarCollections)
            {
                var fullName = $"{car.FirstName} {car.LastName}";

                // Example: the query "civic" keeps a car with model "Honda Civic". An empty query
                // keeps every car, because Contains("") is true.
                if(car.Model.ToLowerInvariant().Contains(query) || car.Frame.ToLowerInvariant().Contains(query) || fullName.ToLowerInvariant().Contains(query)) 
                    Collection.Add(car);
            }

            Pager.UpdateCollection(Collection);
            // The field is emptied after filtering, so the next search starts from a blank query.
            _fieldSearch.Text = "";
        }

        private void _usersButton_Click(object sender, EventArgs e)
        {
            this.GoToActivity<Users>();
        }

        /// <summary>
        /// Logs out by switching the app to guest mode and deleting the stored user before
        /// returning to Login and finishing this page.
        /// </summary>
        private void _homeButton_Click(object sender, EventArgs e)
        {
            AppData.Instance.UserTypeLogin = Constans.TypeApplication.Guest;
            AppData.Instance.DeleteUser();
            this.GoToActivity<Login>();
            Finish();
        }
    }
}
