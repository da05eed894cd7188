/*
 * Shows one car's detail screen: a header image, a last-viewed label and a list of one header row
 * plus one row per storyline entry of the car held in the shared AppData singleton as the current
 * car. When opened from a notification, the cars are reloaded on a worker thread and the current
 * car is picked by the id passed in the intent before the screen is filled on the UI thread. The
 * back arrow and the system back key share the same routing, which clears the notification and
 * storyline flags and opens a fresh car list instead of returning through the back stack. Admins
 * and other users get different title text, home-button icon and home target.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using Android.Content.PM;
using Int.Droid.Extensions;
using Core;
using Core.Resource.Page;
using static Core.Constans;
using Int.Core.Network.Singleton;
using System.Threading;
using Core.Extensions;
using Droid.Adapter;

namespace Droid.Page.My
{
    /// <summary>
    /// Locked to portrait with a title-less light theme, so the layout's own title text is the only
    /// heading.
    /// </summary>
    [Activity(Label = "MyCarDetails", Theme = "@android:style/Theme.Light.NoTitleBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MyCarDetails : BasePage
    {
        TextView _titleText;
        TextView _lblCarLastAccess;
        RelativeLayout _arrowBack;
        ImageView _buttonHome;
        ListView _listView;
        ImageView _imageHeader;
        RelativeLayout _rl360;

        /// <summary>
        /// Rows handed to MyCarAdapter; rebuilt from scratch on each PopulateData call.
        /// </summary>
        List<MyCarItems> _items;

        #region implemented abstract members of BasePage

        protected override int LayoutResource => Resource.Layout.MyCarDetails;

        protected override void FindViews()
        {
            _titleText = FindViewById<TextView>(Resource.Id.carDetails_Title);
            _arrowBack = FindViewById<RelativeLayout>(Resource.Id.arrowBack);
            _buttonHome = FindViewById<ImageView>(Resource.Id.buttonHome);
            _listView = FindViewById<ListView>(Resource.Id.carDetails_listView);
            _imageHeader = FindViewById<ImageView>(Resource.Id.carDetails_Image);
            _rl360 = FindViewById<RelativeLayout>(Resource.Id.Rl_360);
            _lblCarLastAccess = FindViewById<TextView>(Resource.Id.lblCarLastAccess);
        }

        protected override void InitViews()
        {
            _titleText.SetFont(Core.Fonts.QuicksandBold);
            _lblCarLastAccess.SetFont(Core.Fonts.AldrichRegular);

            // For admins the home button becomes an add button, and the last-viewed label is
            // tilted 10 degrees around its top-left corner, since both pivots are set to 0; other
            // users never see the label.
            if (Singleton<AppData>.Instance.UserTypeLogin == TypeApplication.Admin)
            {
                _buttonHome.SetImageResource(Resource.Drawable.btn_add);
                _lblCarLastAccess.PivotX = 0;
                _lblCarLastAccess.PivotY = 0;
                _lblCarLastAccess.Rotation = 10;
            }
            else
            {
                _lblCarLastAccess.Visibility = ViewStates.Gone;
            }
            if (Singleton<AppData>.Instance.FromNotification)
            {
                // Defaults to -1 when the extra is missing, and -1 means the current car is left
                // as it was after the reload.
                var carid_storyLine = Intent.GetIntExtra("carid_storyLine", -1);

                // ReloadCars runs on the thread pool, so its callback is not on the UI thread;
                // PopulateData touches views and must therefore be marshalled back with
                // RunOnUiThread. FromNotification is not cleared here; the back handlers clear it.
                ThreadPool.QueueUserWorkItem(state => Singleton<AppData>.Instance.ReloadCars(() => {
                    if (carid_storyLine > -1)
                        Singleton<AppData>.Instance.CurrentCarModel =
                            Singleton<AppData>.Instance.CarCollections.FirstOrDefault(x => x.Id == carid_storyLine);

                    RunOnUiThread(() => PopulateData());
                }));
            }
            else
            {
                PopulateData();
            }

        }

        void PopulateData()
        {
            LoadImageWithPlaceholder(Singleton<AppData>.Instance.CurrentCarModel?.Photo, _imageHeader, Resource.Drawable.newsPlaceHolderError);
            // With no current car the null-conditional chain yields null, so the label shows only
            // the caption and a colon.
            _lblCarLastAccess.Text = $"{RAdmin.LastViewed}: {Singleton<AppData>.Instance.CurrentCarModel?.LastActivityCar.DateFromEpochSeconds()}";

            // Row 0 is always the header; each storyline entry i becomes a CarElement row with
            // index i + 1, so a car with 3 entries gives rows Header 0, CarElement 1, 2, 3. With
            // no current car or a null storyline only the header is shown.
            _items = new List<MyCarItems>();
            _items.Add(new MyCarItems(MyCarItems.ItemType.Header, 0));
            if (Singleton<AppData>.Instance.CurrentCarModel?.StoryLine != null)
            {
                for (var i = 0; i < Singleton<AppData>.Instance.CurrentCarModel.StoryLine.Count; i++)
                    _items.Add(new MyCarItems(MyCarItems.ItemType.CarElement, i + 1));
            }
            _listView.Adapter = new MyCarAdapter(this, _items);
            _listView.DividerHeight = 0;

            // Only the Login user type marks the car as viewed, and the call runs off the UI
            // thread; nothing is sent when no car is selected.
            if (Singleton<AppData>.Instance.UserTypeLogin == TypeApplication.Login)
            {
                ThreadPool.QueueUserWorkItem(state =>
                {
                    if (Singleton<AppData>.Instance.CurrentCarModel != null)
                        Singleton<AppData>.Instance.MarkCarAsViewed(Singleton<AppData>.Instance.CurrentCarModel.IdCar);
                });
            }
        }

        protected override void HandlerViews()
        {
            _arrowBack.Click += ArrowBack_Click;
            _buttonHome.Click += ButtonHome_Click;
            _rl360.Click += Rl360_Click;
        }

        /// <summary>
        /// Detaches exactly the handlers attached in HandlerViews; named methods are used so the
        /// same delegates can be removed.
        /// </summary>
        protected override void RemoveHandlerViews()
        {
            _arrowBack.Click -= ArrowBack_Click;
            _buttonHome.Click -= ButtonHome_Click;
            _rl360.Click -= Rl360_Click;
        }

        protected override void TranslateViews() => _titleText.Text = Singleton<AppData>.Instance.UserTypeLogin == TypeApplication.Admin ? RMyCarDescription.CarDetailsAdmin.ToUpperInvariant() : RMyCarDescription.Title.ToUpperInvariant();

        #endregion

        /// <summary>
        /// Same routing as OnBackPressed. An admin who came from a notification or just added a
        /// storyline gets a fresh CarListAdmin and this screen is finished; a non-admin coming from
        /// a notification gets MyCarList. Otherwise the previous screen is restored.
        /// </summary>
        void ArrowBack_Click(object sender, System.EventArgs e)
        {
            if (Singleton<AppData>.Instance.UserTypeLogin == TypeApplication.Admin)
            {
                if(Singleton<AppData>.Instance.FromNotification || Singleton<AppData>.Instance.StorylineAdded)
                {
                    Singleton<AppData>.Instance.FromNotification = false;
                    Singleton<AppData>.Instance.StorylineAdded = false;

                    this.GoToActivity<CarListAdmin>();
                    this.Finish();
                }
                else
                {
                    GoToBackActivity();
                }
            }
            else
            {
                if (Singleton<AppData>.Instance.FromNotification)
                {
                    Singleton<AppData>.Instance.FromNotification = false;
                    this.GoToActivity<MyCarList>();
                    this.Finish();
                }
                else
                {
                    GoToBackActivity();
                }
            }
        }

        /// <summary>
        /// The icon set in InitViews matches the target: admins go to AddStoryline, everyone else
        /// to Dashboard; this screen is finished in both cases.
        /// </summary>
        void ButtonHome_Click(object sender, System.EventArgs e)
        {
            if (Singleton<AppData>.Instance.UserTypeLogin == TypeApplication.Admin)
                this.GoToActivity<AddStoryline>();
            else
                this.GoToActivity<Dashboard>();
            
            Finish();
        }

        /// <summary>
        /// Kept identical to ArrowBack_Click so the hardware back key and the on-screen arrow lead
        /// to the same place and reset the same flags.
        /// </summary>
        public override void OnBackPressed()
        {
            if(Singleton<AppData>.Instance.UserTypeLogin == TypeApplication.Admin)
            {
                if(Singleton<AppData>.Instance.FromNotification || Singleton<AppData>.Instance.StorylineAdded)
                {
                    Singleton<AppData>.Instance.FromNotification = false;
                    Singleton<AppData>.Instance.StorylineAdded = false;

                    this.GoToActivity<CarListAdmin>();
                    this.Finish();
                }
                else{
                    GoToBackActivity();
                }
            }
            else
            {
                if (Singleton<AppData>.Instance.FromNotification)
                {
                    Singleton<AppData>.Instance.FromNotification = false;
                    this.GoToActivity<MyCarList>();
                    this.Finish();
                }
                else{
                    GoToBackActivity();
                }
            }
        }

        void Rl360_Click(object sender, System.EventArgs e) => this.GoToActivity<Panoramic>();
    }
}
