// Stand-in of Android's Android.Widget: text, buttons, images, lists and their adapters, layouts, toasts.
using System;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text.Method;
using Android.Util;
using Android.Views;

namespace Android.Widget;

public class TextView : View
{
    private string _text = "";
    public TextView(Context context) : base(context) { }

    public string Text { get => _text; set => _text = value ?? ""; }

    public string Hint { get; set; }
    public Typeface Typeface { get; set; }
    public ITransformationMethod TransformationMethod { get; set; }

    /// <summary>About 40 characters a line, plus the line breaks.</summary>
    public int LineCount => Text.Split('\n').Sum(line => Math.Max(1, (line.Length + 39) / 40));

    /// <summary>
    /// A fixed 40 px in this stub, whatever the font or text size, unlike Android, which derives it
    /// from the font metrics.
    /// </summary>
    public int LineHeight => 40;
    public void SetHeight(int pixels) { } // layout is not modelled
    public void SetMaxLines(int maxLines) { }
}

public class EditText : TextView
{
    public EditText(Context context) : base(context) { }
}

public class Button : TextView
{
    public Button(Context context) : base(context) { }
}

public class ImageView : View
{
    public ImageView(Context context) : base(context) { }

    /// <summary>What it shows, for the screen: a drawable's name, a URI, or "bitmap WxH"; null for nothing.</summary>
    public string Showing { get; private set; }

    internal void Show(string what) => Showing = what;

    /// <summary>The drawable's file must exist (Resources/drawable/NAME.*), as on a phone.</summary>
    public void SetImageResource(int resId)
    {
        var name = Res.Name("Drawable", resId);
        Res.File("drawable", name);
        Showing = name;
    }

    public void SetImageBitmap(Bitmap bm) => Showing = bm == null ? null : $"bitmap {bm.Width}x{bm.Height}";
    public void SetImageURI(Android.Net.Uri uri) => Showing = uri?.ToString();
    public void SetScaleType(ScaleType scaleType) { }

    public sealed class ScaleType : Java.Lang.Object
    {
        public static readonly ScaleType CenterCrop = new ScaleType();
    }
}

public interface IListAdapter
{
    int Count { get; }
    View GetView(int position, View convertView, ViewGroup parent);
}

public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
{
    public abstract int Count { get; }
    public abstract long GetItemId(int position);
    public abstract View GetView(int position, View convertView, ViewGroup parent);
    public virtual bool IsEnabled(int position) => true;
}

public abstract class BaseAdapter<T> : BaseAdapter
{
    public abstract T this[int position] { get; }
}

/// <summary>Builds all its rows (GetView(position, null, this)) as its children when the adapter is set.</summary>
public class ListView : ViewGroup
{
    private IListAdapter _adapter;
    public ListView(Context context) : base(context) { }
    public int DividerHeight { get; set; }

    public IListAdapter Adapter
    {
        get => _adapter;
        set
        {
            RemoveAllViews();
            // This stub builds every row at once and always passes a null convertView, unlike
            // Android, which only creates the visible rows and recycles them.
            for (var i = 0; i < (value?.Count ?? 0); i++) AddView(value.GetView(i, null, this));
            _adapter = value;
        }
    }
}

public enum LayoutRules { CenterHorizontal = 14 }

public class LinearLayout : ViewGroup
{
    public LinearLayout(Context context) : base(context) { }
    /// <summary>
    /// Child params default to wrap_content in both directions here, unlike Android's vertical
    /// LinearLayout, which defaults to match_parent width.
    /// </summary>
    internal override ViewGroup.LayoutParams NewParams(int width, int height) => new LayoutParams(width, height);

    public new class LayoutParams : MarginLayoutParams
    {
        public LayoutParams(int width, int height) : base(width, height) { }
        /// <summary>
        /// The weight is dropped in this stub.
        /// </summary>
        public LayoutParams(int width, int height, float weight) : base(width, height) { }
    }
}

public class RelativeLayout : ViewGroup
{
    public RelativeLayout(Context context) : base(context) { }
    internal override ViewGroup.LayoutParams NewParams(int width, int height) => new LayoutParams(width, height);

    public new class LayoutParams : MarginLayoutParams
    {
        public LayoutParams(int width, int height) : base(width, height) { }
        /// <summary>
        /// The rule is ignored in this stub.
        /// </summary>
        public void AddRule(LayoutRules verb) { }
    }
}

public class FrameLayout : ViewGroup
{
    public FrameLayout(Context context) : base(context) { }
}

public enum ToastLength { Short, Long }

/// <summary>Shown toasts are kept for the screen (Screen.Render).</summary>
public class Toast : Java.Lang.Object
{
    private string _text;
    /// <summary>
    /// The duration is ignored here; a shown toast stays in Screen.Toasts until a Render clears it.
    /// </summary>
    public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast {_text = text};
    public void Show() => Looper.MainLooper.Post(() => Screen.Toasts.Add(_text));
}
