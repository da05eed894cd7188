/*
 * Builds the rows of a car's timeline list: one header row with the current car's model and
 * description, then one row per storyline entry. Each MyCarItems carries only a row kind and a
 * 1-based position. All displayed data is read at bind time from AppData.Instance, so its current
 * car model and storyline list must be set before the list is shown. Header rows clip long
 * descriptions to four lines behind a read-more link. Element rows load the storyline image and
 * open the gallery when the image is tapped.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.Views;
using Com.Bumptech.Glide;
using Core;
using static Core.Constans;
using Core.Extensions;
using Core.Resource.Page;
using Droid.Page;
using Int.Droid.Extensions;
using Int.Core.Extensions;
using Core.BL.Car;
using Java.Lang;
using Square.Picasso;
using Int.Core.Network.Singleton;


namespace Droid.Adapter
{
    /// <summary>
    /// Describes one list row by kind only; for CarElement rows Position is 1-based, so position 1
    /// maps to storyline index 0.
    /// </summary>
    public class MyCarItems
    {
        public enum ItemType
        {
            Header, CarElement
        }

        public ItemType Type { get; set; }
        public int Position { get; set; }

        public MyCarItems(ItemType type, int position)
        {
            Type = type; Position = position;
        }
    }

    public class MyCarAdapter : BaseAdapter<MyCarItems>
    {
        private readonly List<MyCarItems> _items;
        private readonly Activity _context;
        /// <summary>
        /// Line count of the header description, measured after layout; the read-more click reads
        /// it to restore the full height.
        /// </summary>
        private int _lineCount;
        
        public MyCarAdapter(Activity context, List<MyCarItems> items)
        {
            _context = context;
            _items = items;
        }
        public override MyCarItems this[int position] => _items[position];
        public override int Count => _items.Count;
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// A new row is inflated on every call and convertView is not used; the row is filled from
        /// AppData according to the item's type, and v stays null only if the type matches neither
        /// case.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = _items[position];
            View v = null;
            switch (item.Type)
            {
                case MyCarItems.ItemType.Header:
                    var row = _context.LayoutInflater.Inflate(Resource.Layout.MyCar_RowHeader, null);
                    var topRow = row.FindViewById<TextView>(Resource.Id.l_myCar_model);
                    var content = row.FindViewById<TextView>(Resource.Id.l_myCar_description);
                    var moreText = row.FindViewById<TextView>(Resource.Id.tv_readMore);
                    // The read-more link starts hidden and is shown only once the measured
                    // description exceeds four lines.
                    moreText.Visibility = ViewStates.Gone;
                    topRow.SetFont(Core.Fonts.QuicksandBold);
                    content.SetFont(Core.Fonts.AldrichRegular);
                    moreText.SetFont(Core.Fonts.AldrichRegular);
                    topRow.Text = AppData.Instance.CurrentCarModel.Model;
                    content.Text = AppData.Instance.CurrentCarModel.Description;
                    moreText.Text = RMyCarDescription.ReadMore;

                    // Admins also see the car owner's name, upper-cased; a null first or last name
                    // leaves just the other part next to a space.
                    if (AppData.Instance.UserTypeLogin == TypeApplication.Admin)
                    {
                        var userName = row.FindViewById<TextView>(Resource.Id.civ_userName);
                        userName.SetFont(Core.Fonts.AldrichRegular);
                        userName.Text = $"{AppData.Instance.CurrentCarModel.FirstName?.ToUpperInvariant()} {AppData.Instance.CurrentCarModel.LastName?.ToUpperInvariant()}";
                        userName.Visibility = ViewStates.Visible;
                    }
                    
                    // LineCount is only valid after layout, so the measurement is posted to run
                    // once the view is laid out. Example: a 7-line description gets height
                    // LineHeight*4 and the link appears; with 4 lines or fewer nothing changes.
                    content.Post(() =>
                    {
                        _lineCount = content.LineCount;
                        if (_lineCount <= 4) return;
                        content.SetHeight(content.LineHeight*4);
                        moreText.Visibility = ViewStates.Visible;
                    });

                    // Expands to the full measured height, e.g. LineHeight*7 for a 7-line text,
                    // then hides the link, so it works once per row.
                    moreText.Click += (sender, e) =>
                    {
                        content.SetHeight(content.LineHeight * _lineCount);
                        moreText.Visibility = ViewStates.Gone;
                    };

                    v = row;
                    break;

                case MyCarItems.ItemType.CarElement:
                    var row2 = _context.LayoutInflater.Inflate(Resource.Layout.MyCar_RowElement, null);

                    var day = row2.FindViewById<TextView>(Resource.Id.l_myCar_date);
                    var month = row2.FindViewById<TextView>(Resource.Id.l_myCar_month);
                    var summary = row2.FindViewById<TextView>(Resource.Id.tv_day);
                    var image = row2.FindViewById<ImageView>(Resource.Id.iv_image);
                    var status = row2.FindViewById<ImageView>(Resource.Id.iv_image_type);
                    var lastViewed = row2.FindViewById<TextView>(Resource.Id.tv_lastActivity);

                    // Item positions are 1-based, so Position 3 reads the third storyline (index
                    // 2); a Position of 0 or one past the end of the list throws.
                    var storyline = AppData.Instance.StoryLineFindBy()[_items[position].Position - 1];
                    
                    day.SetFont(Core.Fonts.QuicksandBold);
                    month.SetFont(Core.Fonts.QuicksandBold);
                    summary.SetFont(Core.Fonts.AldrichRegular);
                    lastViewed.SetFont(Core.Fonts.AldrichRegular);
                    // The icon follows the car's overall status, not this storyline's, so every
                    // element row shows the same icon; unknown values fall back to the brackets
                    // icon.
                    switch (AppData.Instance.CurrentCarModel.Status)
                    {
                        case @"entrance": status.SetImageResource(Resource.Drawable.icon_brackets); break;
                        case @"in_progress": status.SetImageResource(Resource.Drawable.icon_gears); break;
                        case @"completed": status.SetImageResource(Resource.Drawable.icon_check); break;
                        default: status.SetImageResource(Resource.Drawable.icon_brackets); break;
                    }
                    
                    // CreatedAt is converted from a timestamp; the row shows the two-digit day and
                    // the lower-cased abbreviated month name, both formatted with the current
                    // culture.
                    var date = storyline.CreatedAt.UtsToDateTime();
                    summary.Text = storyline.SummaryStatus;
                    day.Text = date.ToString("dd");
                    month.Text = date.ToString("MMM").ToLower();

                    // Only admins see when the storyline was last viewed; for everyone else the
                    // text view is removed from the layout.
                    if (AppData.Instance.UserTypeLogin == TypeApplication.Admin) {
                        lastViewed.Text = $"{RAdmin.LastViewed}:\n{storyline?.LastViewed.DateFromEpochSeconds()}";
                    } else {
                        lastViewed.Visibility = ViewStates.Gone;
                    }

                    //------------------------------------------------------ Image
                    if (_items[position].Position == 1)
                    {
                        // Only the first element row resizes its top timeline line: icon width,
                        // full parent height, horizontally centred and offset from the top by the
                        // icon top margin.
                        var lineParams = new RelativeLayout.LayoutParams(
                            _context.Resources.GetDimensionPixelSize(Resource.Dimension.systemicon_width),
                            RelativeLayout.LayoutParams.MatchParent)
                        {
                            TopMargin = (int) _context.Resources.GetDimension(Resource.Dimension.systemicon_topMargin)
                        };
                        lineParams.AddRule(LayoutRules.CenterHorizontal);
                        row2.FindViewById<ImageView>(Resource.Id.iv_lineTop).LayoutParameters = lineParams;
                    }

                    // Loads the image for this storyline group, showing the placeholder while
                    // loading and again if loading fails.
                    Glide.With(_context).Load(AppData.Instance.CarImageStoryLineGroup(_items[position].Position - 1))
                        .Error(Resource.Drawable.placeholder).Placeholder(Resource.Drawable.placeholder)
                        .Into(image);

                    // A new handler is attached on every bind, and it captures this row's
                    // storyline.
                    image.Click += (sender, e) =>
                    {
                        // Regular logged-in users mark the storyline as viewed on a thread-pool
                        // thread, so the tap does not wait for that call; admins and guests do not
                        // mark anything.
                        if (AppData.Instance.UserTypeLogin == TypeApplication.Login)
                        {
                            ThreadPool.QueueUserWorkItem(state => { AppData.Instance.MarkStorylineAsViewed(storyline.Id); });
                        }
                        AppData.Instance.CarImageStoryLineGroup(_items[position].Position - 1);
                        // The intent carries no extras.
                        var intent = new Intent(_context, typeof(Page.Gallery));
                        _context.StartActivity(intent);
                    };

                    v = row2;
                    break;
            }
            return v;
        }

        /// <summary>
        /// Returning false makes every row non-selectable as a list item; taps still reach the
        /// image's own click handler.
        /// </summary>
        public override bool IsEnabled(int position)
        {
            return false;
        }
    }
}
