/*
 * Shows the pending storyline as it will appear, with the first chosen photo, today's day and
 * month, the description and a status dot for the current car, and uploads it on request. The add
 * button starts a thread-pool worker that turns each Uri in UriCollectionDroid into a base64 JPEG,
 * upright according to its EXIF orientation, and attaches the list to StorylineToSend before
 * sending it. A 204 NoContent response counts as success: it clears the pending state, reloads the
 * cars and opens MyCarDetails. It depends on AddStoryline having filled StorylineToSend and a
 * non-empty UriCollectionDroid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Provider;
using Android.Widget;
using Core;
using Core.BL.Car;
using Core.Resource.Page;
using Core.Resource.Page.Translate.Cross;
using Int.Core.Network.Singleton;
using Int.Droid.Extensions;
using Square.Picasso;
using File = Java.IO.File;

namespace Droid.Page.My
{
    [Activity(Label = "Preview", Theme = "@android:style/Theme.Light.NoTitleBar",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class Preview : BasePage
    {
        private TextView _titleText;
        private RelativeLayout _arrowBack;
        private TextView _day, _month, _description;
        private ImageView _image;
        private ImageView _buttonAdd, _coloredDot;

        protected override int LayoutResource => Resource.Layout.Preview;

        protected override void FindViews()
        {
            _titleText = FindViewById<TextView>(Resource.Id.text_title);
            _arrowBack = FindViewById<RelativeLayout>(Resource.Id.arrow_layout);
            _day = FindViewById<TextView>(Resource.Id.text_day_preview);
            _month = FindViewById<TextView>(Resource.Id.text_month_preview);
            _description = FindViewById<TextView>(Resource.Id.text_description_preview);
            _image = FindViewById<ImageView>(Resource.Id.image_preview);
            _coloredDot = FindViewById<ImageView>(Resource.Id.dot_image_preview);
            _buttonAdd = FindViewById<ImageView>(Resource.Id.image_add);
        }

        protected override void InitViews()
        {
            // Uses the first picked Uri; AddStoryline refuses to open this page with an empty
            // list.
            LoadImage(AppData.Instance.UriCollectionDroid.FirstOrDefault().Path, _image);
            _titleText.SetFont(Fonts.QuicksandBold);
            _day.SetFont(Fonts.QuicksandBold);
            _month.SetFont(Fonts.QuicksandBold);
            _description.SetFont(Fonts.AldrichRegular);
            
            // Maps the car status to a dot colour. "entrance" and any unknown status share
            // color_3.
            switch (AppData.Instance.CurrentCarModel.Status)
            {
                case "entrance":
                    _coloredDot.SetImageResource(Resource.Drawable.color_3);
                    break;
                case "in_progress":
                    _coloredDot.SetImageResource(Resource.Drawable.color_1);
                    break;
                case "completed":
                    _coloredDot.SetImageResource(Resource.Drawable.color_2);
                    break;
                default:
                    _coloredDot.SetImageResource(Resource.Drawable.color_3);
                    break;
            }

            // Uses the device clock when the page opens. "dd" is two digits, for example 05, and
            // the month is the current culture's abbreviation in lower case.
            _day.Text = DateTime.Now.ToString("dd");
            _month.Text = DateTime.Now.ToString("MMM").ToLowerInvariant();
            _description.Text = AppData.Instance.StorylineToSend.summary_status;
        }

        protected override void HandlerViews()
        {
            _arrowBack.Click += ArrowBack_Click;
            _image.Click += _image_Click;
            _buttonAdd.Click += _buttonAdd_Click;
        }

        protected override void RemoveHandlerViews()
        {
            _arrowBack.Click -= ArrowBack_Click;
            _image.Click -= _image_Click;
            _buttonAdd.Click -= _buttonAdd_Click;
        }

        protected override void TranslateViews()
        {
            _titleText.Text = RAddStoryline.StorylinePreview;
        }

        /// <summary>
        /// Back only closes this page, leaving StorylineToSend and the photo list untouched.
        /// </summary>
        private void ArrowBack_Click(object sender, EventArgs e)
        {
            Finish();
        }

        private void _image_Click(object sender, EventArgs e)
        {
            this.GoToActivity<GalleryAdmin>();
        }

        private void _buttonAdd_Click(object sender, EventArgs e)
        {
            var data = new List<FileFoto>();
            // A blocking wait HUD covers the screen while the worker converts and uploads the
            // images.
            AndroidHUD.AndHUD.Shared.Show(this, RCross.Wait, -1,
                AndroidHUD.MaskType.Black);
            ThreadPool.QueueUserWorkItem((state) =>
            {
                foreach (var uri in AppData.Instance.UriCollectionDroid)
                {
                    
                    // This default is overwritten on every path below, either by the media store's
                    // file path or by uri.Path.
                    var filePathColumn = "path";

                    try
                    {
                        // Expects a "type:id" segment such as "image:42", which gives id "42". A
                        // segment without a colon makes wholeID[1] throw, and the catch falls back
                        // to uri.Path.
                        var wholeID = uri.LastPathSegment.Split(':');
                        var id = wholeID[1];

                        String[] column = {MediaStore.Images.Media.InterfaceConsts.Data};
                        var externalState = Android.OS.Environment.ExternalStorageState.ToLowerInvariant();
                        // Queries the external media table when external storage is mounted, and
                        // the internal one otherwise.
                        Android.Net.Uri storageLocation = externalState ==
                                                          Android.OS.Environment.MediaMounted.ToLowerInvariant()
                            ? MediaStore.Images.Media.ExternalContentUri
                            : MediaStore.Images.Media.InternalContentUri;
                        // Looks the image up by _id to find its file path on disk, which
                        // ExifInterface needs; without a row the Uri's own path is used.
                        using var cursor = this.ContentResolver.Query(storageLocation, column, "_id=" + id, null, null);
                        if (cursor.MoveToFirst())
                        {
                            filePathColumn = cursor.GetString(cursor.GetColumnIndex(MediaStore.Images.Media.InterfaceConsts.Data));
                        }
                        else filePathColumn = uri.Path;
                    }
                    catch
                    {
                        filePathColumn = uri.Path;
                    }

                    try
                    {
                        var exif = new ExifInterface(filePathColumn);
                        // The EXIF orientation tag reads as 0 when it is absent, and 0 leaves the
                        // bitmap unrotated.
                        var rotation = exif.GetAttributeInt(ExifInterface.TagOrientation, 0);
                        using (var stream = new System.IO.MemoryStream())
                        {
                            // Picasso's Get blocks, so it runs on this worker thread. Resize with
                            // CenterInside fits the image within 1000x1000 keeping its aspect
                            // ratio, so 4000x3000 becomes 1000x750.
                            var bmp = Picasso.With(this).Load(uri).Error(Resource.Drawable.car_image_placeholder)
                                .Placeholder(Resource.Drawable.car_image_placeholder).Resize(1000, 1000)
                                .CenterInside()
                                .Get();
                            // Standard EXIF orientation codes: 6 turns the bitmap 90°, 3 turns it
                            // 180° and 8 turns it 270°. Every other value keeps it as is.
                            switch (rotation)
                            {
                                case 6:
                                    bmp = RotateImage(bmp, 90.0f);
                                    break;
                                case 3:
                                    bmp = RotateImage(bmp, 180.0f);
                                    break;
                                case 8:
                                    bmp = RotateImage(bmp, 270.0f);
                                    break;
                            }

                            // Encodes as JPEG at quality 100 into memory, and the bytes become the
                            // base64 string sent to the server.
                            bmp.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                            byte[] bytes = stream.ToArray();
                            data.Add(new FileFoto()
                            {
                                file = Convert.ToBase64String(bytes)
                            });
                        }
                    }
                    catch
                    {
                        // A failing image is skipped with a toast on the UI thread, and the upload
                        // goes on with the remaining images.
                        RunOnUiThread(() => Toast.MakeText(this, "Error rotating images", ToastLength.Short).Show());
                    }
                }

                AppData.Instance.StorylineToSend.data = data;
                // The send runs synchronously on the worker thread.
                var response = AppData.Instance.SendStoryline(AppData.Instance.StorylineToSend);
                // Only 204 counts as success. Any other status shows the failure and keeps
                // StorylineToSend and the photos, so the add can be tried again.
                if (response.StatusCode == System.Net.HttpStatusCode.NoContent)
                {
                    AndroidHUD.AndHUD.Shared.ShowSuccess(this, RAdmin.DataUploadSucces,
                        AndroidHUD.MaskType.Black, TimeSpan.FromSeconds(2));
                    
                    AppData.Instance.StorylineToSend = null;
                    // This is the same list object AddStoryline filled, so its Uri list is emptied
                    // as well.
                    AppData.Instance.UriCollectionDroid.Clear();
                    this.OnLowMemory();
                    // After the reload, the current car is reselected by matching Id against the
                    // previous current car's IdCar.
                    AppData.Instance.ReloadCars(()=>AppData.Instance.CurrentCarModel = AppData.Instance.CarCollections.FirstOrDefault(x => x.Id == AppData.Instance.CurrentCarModel.IdCar));
                    AppData.Instance.StorylineAdded = true;
                    this.GoToActivity<MyCarDetails>();
                }
                else
                {
                    AndroidHUD.AndHUD.Shared.ShowError(this, RAdmin.DataUploadFail,
                        AndroidHUD.MaskType.Black, TimeSpan.FromSeconds(2));
                }
            });
            
        }

        /// <summary>
        /// Rotates about the origin; CreateBitmap shifts the result back into view, so a 90° turn
        /// of a 1000x750 bitmap gives 750x1000, with filtering on.
        /// </summary>
        public Bitmap RotateImage(Bitmap source, float angle)
        {
            Matrix matrix = new Matrix();
            matrix.PostRotate(angle);
            return Bitmap.CreateBitmap(source, 0, 0, source.Width, source.Height, matrix, true);
        }
    }
}
