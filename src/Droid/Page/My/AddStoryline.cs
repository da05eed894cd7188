/*
 * Collects a text description and up to 30 photos, from the gallery or the camera, for a new
 * storyline entry on the current car, then hands them to the Preview activity through AppData.
 * InitViews creates a blank StoryLineServer in AppData.Instance.StorylineToSend and an empty Uri
 * list. Each picker callback runs only after its permission request, rechecks the grant and the
 * 30-photo cap, and appends a file Uri for the chosen image. _preview_Click validates the input,
 * publishes the list and the description to AppData and opens Preview. Both back paths discard the
 * pending storyline and return to MyCarDetails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.Provider;
using Android.Widget;
using Core;
using Core.BL.Car;
using Core.Resource.Page;
using Core.Resource.Page.Translate.Cross;
using Core.Resource.Page.Translate.MyCarList;
using Int.Core.Network.Singleton;
using Int.Droid.Factories.Activity;
using Int.Droid.Extensions;
using Plugin.Media;
using Plugin.Media.Abstractions;

namespace Droid.Page.My
{
    [Activity(Label = "AddStoryline", Theme = "@android:style/Theme.Light.NoTitleBar",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class AddStoryline : BasePage
    {
        private TextView _titleText;
        private RelativeLayout _arrowBack;
        private TextView _descTitle;
        private EditText _description;
        private TextView _gallery;
        private TextView _takeAPhoto;
        private Button _preview;
        private LinearLayout _buttonGallery;
        private LinearLayout _buttonTakeAPhoto;
        
        private bool _hasStoragePermission;
        private const int PermissionsRequestStorage = 0;
        /// <summary>
        /// Upper bound on picked images: both picker callbacks refuse to open once Uri.Count
        /// reaches 30, so the list never holds more than 30 entries.
        /// </summary>
        private const int PhotoCount = 30;
        /// <summary>
        /// File Uris of the chosen photos in pick order. _preview_Click assigns this list by
        /// reference to AppData.Instance.UriCollectionDroid, so Preview reads and later clears this
        /// same list object.
        /// </summary>
        public List<Android.Net.Uri> Uri;

        protected override int LayoutResource => Resource.Layout.AddStoryline;

        protected override void FindViews()
        {
            _titleText = FindViewById<TextView>(Resource.Id.text_title);
            _arrowBack = FindViewById<RelativeLayout>(Resource.Id.arrow_layout);
            _descTitle = FindViewById<TextView>(Resource.Id.desc_title);
            _description = FindViewById<EditText>(Resource.Id.etext_description);
            _gallery = FindViewById<TextView>(Resource.Id.text_gallery);
            _takeAPhoto = FindViewById<TextView>(Resource.Id.text_take_a_photo);
            _preview = FindViewById<Button>(Resource.Id.button_preview);
            _buttonGallery = FindViewById<LinearLayout>(Resource.Id.layout_gallery);
            _buttonTakeAPhoto = FindViewById<LinearLayout>(Resource.Id.layout_take_a_photo);
        }

        protected override void InitViews()
        {
            _titleText.SetFont(Fonts.QuicksandBold);
            _descTitle.SetFont(Fonts.AldrichRegular);
            _description.SetFont(Fonts.AldrichRegular);
            _gallery.SetFont(Fonts.AldrichRegular);
            _takeAPhoto.SetFont(Fonts.AldrichRegular);
            _preview.SetFont(Fonts.AldrichRegular);
            // Starts a blank storyline each time the page initializes. _preview_Click fills its
            // summary and car id, and Preview reads it, so it must not be null when Preview opens.
            AppData.Instance.StorylineToSend = new StoryLineServer();
            Uri = new List<Android.Net.Uri>();

        }

        protected override void HandlerViews()
        {
            _arrowBack.Click += ArrowBack_Click;
            _buttonGallery.Click += _buttonGallery_Click;
            _buttonTakeAPhoto.Click += _buttonTakeAPhoto_Click;
            _preview.Click += _preview_Click;
        }

        protected override void RemoveHandlerViews()
        {
            _arrowBack.Click -= ArrowBack_Click;
            _buttonGallery.Click -= _buttonGallery_Click;
            _buttonTakeAPhoto.Click -= _buttonTakeAPhoto_Click;
            _preview.Click -= _preview_Click;
        }

        protected override void TranslateViews()
        {
            _titleText.Text = RAddStoryline.AddLine;
            _descTitle.Text = RAddStoryline.Description;
            _gallery.Text = RAddStoryline.Gallery;
            _takeAPhoto.Text = RAddStoryline.TakeAPhoto;
            _preview.Text = RAddStoryline.Preview;
        }

        /// <summary>
        /// Leaving drops the pending storyline and picked photos, explicitly opens MyCarDetails and
        /// then finishes this page. OnBackPressed repeats the same steps, so both exits reset the
        /// same shared state.
        /// </summary>
        private void ArrowBack_Click(object sender, EventArgs e)
        {
            AppData.Instance.StorylineToSend = null;
            Uri.Clear();
            GC.Collect();
            this.GoToActivity<MyCarDetails>();
            Finish();
        }

        public override void OnBackPressed()
        {
            AppData.Instance.StorylineToSend = null;
            Uri.Clear();
            GC.Collect();
            this.GoToActivity<MyCarDetails>();
            Finish();
        }

        private void _buttonGallery_Click(object sender, EventArgs e)
        {
            // The permission request completes later; ChooseFromGalleryCallback runs afterwards
            // and rechecks whether storage access was actually granted.
            GetPermissions(new[]{ComponentActivity.PermissionType.Storage}, ChooseFromGalleryCallback);
        }

        /// <summary>
        /// async void because it is used as a plain callback. The order is permission, then the
        /// cap, then the picker. A null result, meaning no photo was picked, adds nothing.
        /// </summary>
        private async void ChooseFromGalleryCallback()
        {
            if (!IsGranted(ComponentActivity.PermissionType.Storage))
            {
                // The one-year timeout keeps the error on screen until the user taps or cancels
                // it, and both callbacks dismiss it.
                AndroidHUD.AndHUD.Shared.ShowError(this, RAddStoryline.StoragePermission,
                    AndroidHUD.MaskType.Black, TimeSpan.FromDays(365), () => AndroidHUD.AndHUD.Shared.Dismiss(),
                    () => AndroidHUD.AndHUD.Shared.Dismiss());
                return;
            }

            // Checked before the picker opens. With 30 photos already chosen, the toast shows and
            // the gallery is never launched.
            if (Uri.Count >= PhotoCount)
            {
                Toast.MakeText(this, RAdmin.LimitOfImages, ToastLength.Short).Show();
                return;
            }
            
            var file = await CrossMedia.Current.PickPhotoAsync();
            if(file != null)
                Uri.Add(Android.Net.Uri.FromFile(new Java.IO.File(file.Path)));
        }

        private void _buttonTakeAPhoto_Click(object sender, EventArgs e)
        {
            GetPermissions(new[]{ComponentActivity.PermissionType.Camera}, TakePictureCallback);
        }

        /// <summary>
        /// Mirrors ChooseFromGalleryCallback but checks the camera permission and captures a new
        /// photo with default StoreCameraMediaOptions.
        /// </summary>
        private async void TakePictureCallback()
        {
            if (!IsGranted(ComponentActivity.PermissionType.Camera))
            {
                AndroidHUD.AndHUD.Shared.ShowError(this, RAddStoryline.CameraPermission,
                    AndroidHUD.MaskType.Black, TimeSpan.FromDays(365), () => AndroidHUD.AndHUD.Shared.Dismiss(),
                    () => AndroidHUD.AndHUD.Shared.Dismiss());
                return;
            }
            
            if (Uri.Count >= PhotoCount)
            {
                Toast.MakeText(this, RAdmin.LimitOfImages, ToastLength.Short).Show();
                return;
            }
            
            var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions());
            if(file != null)
                Uri.Add(Android.Net.Uri.FromFile(new Java.IO.File(file.Path)));
        }

        /// <summary>
        /// Validates the description first, then the photo count, so an empty description is
        /// reported even when no photos are picked.
        /// </summary>
        private void _preview_Click(object sender, EventArgs e)
        {
            _description.ClearFocus();
            // A whitespace-only text such as "   " counts as no description.
            if (string.IsNullOrEmpty(_description.Text) || string.IsNullOrWhiteSpace(_description.Text))
            {
                Toast.MakeText(this, RAdmin.NoDescAdded, ToastLength.Short).Show();
                return;
            }

            if (Uri.Count <= 0)
            {
                Toast.MakeText(this, RAdmin.NoImagesAdded, ToastLength.Short).Show();
                return;
            }
            
            // Publishes this page's own list object rather than a copy, so later changes on either
            // side are seen by both pages.
            AppData.Instance.UriCollectionDroid = Uri;
            AppData.Instance.StorylineToSend.summary_status = _description.Text;
            // The car id is the current car's IdCar formatted as a string, so CurrentCarModel must
            // already be set before this page is used.
            AppData.Instance.StorylineToSend.car_id = $"{AppData.Instance.CurrentCarModel.IdCar}";
            this.GoToActivity<Preview>();

        }
    }
}
