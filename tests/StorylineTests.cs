/*
 * Writes JPEGs with SkiaSharp and queues them in CrossMedia, so each gallery or camera tap takes
 * the next photo. The tests drive AddStoryline and Preview as the admin for City Hatch. They cover
 * the validation toasts, the camera permission, the limit of 30 photos, the upload of upright and
 * scaled photos, and an upload with the backend down.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Android;
using Android.Runtime;
using Core.Resource.Page;
using Plugin.Media;
using SkiaSharp;
using Xunit;

namespace Tests
{
    /// <summary>
    /// An admin adds a timeline entry with photos: AddStoryline's rules, then Preview's upload.
    /// </summary>
    public class StorylineTests : ScreenFixture
    {
        // An EXIF segment whose orientation tag (0x0112) says 6: turn 90 degrees.
        private static readonly byte[] Turn90 =
        {
            0xFF, 0xE1, 0, 34, (byte) 'E', (byte) 'x', (byte) 'i', (byte) 'f', 0, 0, (byte) 'M', (byte) 'M', 0, 0x2A, 0, 0, 0, 8,
            0, 1, 0x01, 0x12, 0, 3, 0, 0, 0, 1, 0, 6, 0, 0, 0, 0, 0, 0
        };

        private string Photo(string name, int width, int height, bool turned = false)
        {
            // A single-colour bitmap of the given size, encoded at quality 80.
            using var bitmap = new SKBitmap(width, height);
            bitmap.Erase(SKColors.SteelBlue);
            var bytes = bitmap.Encode(SKEncodedImageFormat.Jpeg, 80).ToArray();
            var path = Path.Combine(DataFolder, name);
            // A turned photo gets Turn90 spliced in after its first two bytes, so the orientation
            // segment comes before the encoder's own data.
            File.WriteAllBytes(path, turned ? bytes.Take(2).Concat(Turn90).Concat(bytes.Skip(2)).ToArray() : bytes);
            return path;
        }

        /// <summary>
        /// An admin on AddStoryline for City Hatch (in progress).
        /// </summary>
        private static string OpenAddStoryline()
        {
            LogIn("admin@admin.com", "admin");
            // Page 1 of the admin list is City Hatch, and buttonHome on its details opens
            // AddStoryline.
            Run(() => Screen.Tap("pager_page", 1));
            return Run(() => Screen.Tap("buttonHome"));
        }

        [Fact]
        public void PreviewUploadsThePhotosTurnedUprightAndScaledToFit()
        {
            var car = Server.State.Cars.Single(c => c.Model == "City Hatch");
            Assert.Equal("AddStoryline", Title(OpenAddStoryline()));
            // The queue is consumed in order: turned.jpg by the gallery tap, then wide.jpg by the
            // camera tap.
            CrossMedia.Queue(Photo("turned.jpg", 3000, 2000, true));
            CrossMedia.Queue(Photo("wide.jpg", 4000, 3000));
            Run(() => Screen.Tap("layout_gallery"));
            Run(() => Screen.Tap("layout_take_a_photo"));
            Screen.Type("etext_description", "Doors painted");

            var preview = Run(() => Screen.Tap("button_preview"));
            Assert.Equal("Preview", Title(preview));
            Assert.EndsWith("turned.jpg", Line(preview, "image_preview"));
            // Day and lower-case month come from DateTime.Now at assertion time.
            Assert.Equal($"text_day_preview TextView \"{DateTime.Now:dd}\"", Line(preview, "text_day_preview"));
            Assert.Equal($"text_month_preview TextView \"{DateTime.Now.ToString("MMM").ToLowerInvariant()}\"", Line(preview, "text_month_preview"));
            Assert.Equal("text_description_preview TextView \"Doors painted\"", Line(preview, "text_description_preview"));
            Assert.Equal("dot_image_preview ImageView image:color_1", Line(preview, "dot_image_preview"));
            Assert.Equal(2, Count(Run(() => Screen.Tap("image_preview")), "gallery_photo"));
            Run(Screen.Back);

            var details = Run(() => Screen.Tap("image_add"));

            Assert.Equal("MyCarDetails", Title(details));
            Assert.Contains($"hud: {RAdmin.DataUploadSucces}", details);
            Assert.Equal("tv_day TextView \"Doors painted\"", Line(details, "tv_day"));
            var entry = car.StoryLine.Last();
            Assert.Equal("Doors painted", entry.SummaryStatus);
            using var http = new HttpClient();
            var sizes = entry.Photo.Select(url => SKBitmap.Decode(http.GetByteArrayAsync(Server.BaseUrl + url).Result)).Select(b => (b.Width, b.Height));
            // The turned 3000x2000 becomes upright 2000x3000 and is scaled by min(1000/2000,
            // 1000/3000) = 1/3, giving 667x1000 after rounding. The 4000x3000 is scaled by 1/4,
            // giving 1000x750. Server.State holds relative photo URLs, hence the BaseUrl prefix.
            Assert.Equal(new[] {(667, 1000), (1000, 750)}, sizes);

            Assert.Equal("CarListAdmin", Title(Run(Screen.Back)));
            Assert.Contains(App.CarCollections.Single(c => c.IdCar == car.Id).StoryLine, s => s.SummaryStatus == "Doors painted");
            // Back from the details reaches CarListAdmin, whose cars now include the entry, and
            // one more Back leaves the app.
            Assert.Equal("(no activity)", Title(Run(Screen.Back)));
        }

        [Fact]
        public void AddStorylineChecksDescriptionPhotosPermissionsAndTheLimit()
        {
            OpenAddStoryline();
            // The description is checked before the photos.
            Assert.Contains($"toast: {RAdmin.NoDescAdded}", Run(() => Screen.Tap("button_preview")));
            Screen.Type("etext_description", "Wheels");
            Assert.Contains($"toast: {RAdmin.NoImagesAdded}", Run(() => Screen.Tap("button_preview")));

            Screen.DeniedPermissions.Add(Manifest.Permission.Camera);
            Assert.Contains($"hud: {RAddStoryline.CameraPermission}", Run(() => Screen.Tap("layout_take_a_photo")));
            // TapHud dismisses the permission message.
            Assert.DoesNotContain("hud:", Run(Screen.TapHud));

            var photo = Photo("small.jpg", 40, 30);
            for (var i = 0; i < 30; i++) CrossMedia.Queue(photo);
            for (var i = 0; i < 30; i++) Run(() => Screen.Tap("layout_gallery"));
            // Thirty photos are accepted; the 31st tap only toasts LimitOfImages, and page.Uri
            // stays at 30.
            Assert.Contains($"toast: {RAdmin.LimitOfImages}", Run(() => Screen.Tap("layout_gallery")));

            var page = (Droid.Page.My.AddStoryline) Screen.Current;
            Assert.Equal(30, page.Uri.Count);
            // Leaving AddStoryline clears StorylineToSend and empties the page's Uri list.
            Assert.Equal("MyCarDetails", Title(Run(Screen.Back)));
            Assert.Null(App.StorylineToSend);
            Assert.Empty(page.Uri);
        }

        [Fact]
        public void AnUploadWithTheBackendDownShowsTheFailureAndAddsNothing()
        {
            var car = Server.State.Cars.Single(c => c.Model == "City Hatch");
            var entries = car.StoryLine.Count;
            OpenAddStoryline();
            CrossMedia.Queue(Photo("small.jpg", 40, 30));
            Run(() => Screen.Tap("layout_gallery"));
            Screen.Type("etext_description", "Wheels");
            Run(() => Screen.Tap("button_preview"));
            // The server stops only after Preview is reached, so only the upload itself fails. The
            // screen stays on Preview and the car gains no entry.
            Server.Dispose();

            var screen = Run(() => Screen.Tap("image_add"));

            Assert.Equal("Preview", Title(screen));
            Assert.Contains($"hud: {RAdmin.DataUploadFail}", screen);
            Assert.Equal(entries, car.StoryLine.Count);
        }
    }
}
