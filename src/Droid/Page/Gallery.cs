/*
 * Shows a vertical list of photos. InitViews adds one ImageView per entry of the virtual Photos
 * into the gallery_photos layout, and each view is filled by the virtual Load. Gallery reads URLs
 * from AppData.PhotoGallery and loads them with Glide. GalleryAdmin overrides both members to show
 * local file paths through Picasso. The back arrow simply finishes the screen.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Widget;
using Core;

namespace Droid.Page
{
    /// <summary>
    /// The photos of a timeline entry (AppData.PhotoGallery), one under the other.
    /// </summary>
    [Activity(Label = "Gallery", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class Gallery : BasePage
    {
        private RelativeLayout _arrowBack;
        private LinearLayout _photos;

        protected override int LayoutResource => Resource.Layout.Gallery;

        /// <summary>
        /// Subclasses swap the photo source here. A null result is allowed and shows no photos.
        /// </summary>
        protected virtual IEnumerable<string> Photos => AppData.Instance.PhotoGallery;

        protected virtual void Load(string photo, ImageView view) => LoadUrl(photo, view);

        protected override void FindViews()
        {
            _arrowBack = FindViewById<RelativeLayout>(Resource.Id.llArrowBack);
            _photos = FindViewById<LinearLayout>(Resource.Id.gallery_photos);
        }

        protected override void InitViews()
        {
            // Null Photos is replaced with an empty sequence, so the screen opens empty instead of
            // failing.
            foreach (var photo in Photos ?? Enumerable.Empty<string>())
            {
                // Every image view gets the same id, gallery_photo, so the id cannot tell one
                // photo from another.
                var view = new ImageView(this) {Id = Resource.Id.gallery_photo};
                Load(photo, view);
                _photos.AddView(view);
            }
        }

        protected override void TranslateViews()
        {
        }

        protected override void HandlerViews() => _arrowBack.Click += ArrowBack_Click;

        protected override void RemoveHandlerViews() => _arrowBack.Click -= ArrowBack_Click;

        private void ArrowBack_Click(object sender, System.EventArgs e) => GoToBackActivity();
    }

    /// <summary>
    /// The photos picked for a new timeline entry (AppData.UriCollectionDroid).
    /// </summary>
    [Activity(Label = "GalleryAdmin", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class GalleryAdmin : Gallery
    {
        /// <summary>
        /// The ?. makes this null when no URIs were picked, and InitViews treats that null as
        /// empty. Each URI's Path is passed on as a file path.
        /// </summary>
        protected override IEnumerable<string> Photos => AppData.Instance.UriCollectionDroid?.Select(uri => uri.Path);

        protected override void Load(string photo, ImageView view) => LoadImage(photo, view);
    }
}
