// Stand-in of Android's Android.Views: views, view groups, and the inflater that builds them from the app's Resources/layout/*.axml.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Util;
using Android.Widget;

namespace Android.Views;

public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

public interface IViewParent { }

public class InflateException : Java.Lang.RuntimeException { public InflateException(string message) : base(message) { } }

public class View : Java.Lang.Object
{
    public View(Context context) => Context = context;
    /// <summary>
    /// The attribute set is ignored in this stub, unlike Android, where this constructor reads the
    /// view's XML attributes; the inflater sets id, text, hint, visibility and image itself.
    /// </summary>
    public View(Context context, IAttributeSet attrs) : this(context) { }
    public Context Context { get; }
    public int Id { get; set; } = -1;
    public ViewStates Visibility { get; set; }
    public IViewParent Parent { get; internal set; }
    public Java.Lang.Object Tag { get; set; }
    public ViewGroup.LayoutParams LayoutParameters { get; set; }
    public float PivotX { get; set; }
    public float PivotY { get; set; }
    public float Rotation { get; set; }
    public event EventHandler Click;
    internal void Tap() => Click?.Invoke(this, EventArgs.Empty);

    public bool Post(Action action) { Looper.MainLooper.Post(action); return true; }

    /// <summary>
    /// Does nothing in this stub; Android removes focus from the view.
    /// </summary>
    public void ClearFocus() { }
    internal virtual IEnumerable<View> Children => Enumerable.Empty<View>();
    internal View Find(int id) => Id == id ? this : Children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);
    public T FindViewById<T>(int id) where T : View => (T) Find(id);
}

public class ViewGroup : View, IViewParent
{
    private readonly List<View> _children = new List<View>();
    public ViewGroup(Context context) : base(context) { }
    internal override IEnumerable<View> Children => _children;
    public int ChildCount => _children.Count;
    public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

    public void AddView(View child)
    {
        // This stub throws InvalidOperationException, unlike Android, which throws
        // Java.Lang.IllegalStateException for a child that already has a parent.
        if (child.Parent != null) throw new InvalidOperationException("The specified child already has a parent.");
        child.Parent = this;
        child.LayoutParameters ??= NewParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        _children.Add(child);
    }

    public void RemoveAllViews() { _children.ForEach(c => c.Parent = null); _children.Clear(); }

    internal virtual LayoutParams NewParams(int width, int height) => new MarginLayoutParams(width, height);

    public class LayoutParams : Java.Lang.Object
    {
        public const int MatchParent = -1, WrapContent = -2;
        public LayoutParams(int width, int height) => (Width, Height) = (width, height);
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class MarginLayoutParams : LayoutParams
    {
        public MarginLayoutParams(int width, int height) : base(width, height) { }
        public int TopMargin { get; set; }
    }
}

/// <summary>
/// Builds views from Resources/layout/NAME.axml: element name = view class (short names from
/// Android.Widget, .Views, .Webkit; dotted names are .NET types); android:id, text, hint,
/// visibility, src, layout_width and layout_height are read; nested elements are children.
/// </summary>
public class LayoutInflater : Java.Lang.Object
{
    private static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
    private readonly Context _context;
    internal LayoutInflater(Context context) => _context = context;

    public View Inflate(int resource, ViewGroup root)
    {
        var view = Build(XElement.Load(Res.File("layout", Res.Name("Layout", resource))), root);
        root?.AddView(view);
        return root ?? view;
    }

    private View Build(XElement e, ViewGroup parent)
    {
        var type = Find(e.Name.LocalName) ?? throw new InflateException($"Error inflating class {e.Name.LocalName}: no such view class");
        var withAttrs = type.GetConstructor(new[] {typeof(Context), typeof(IAttributeSet)});
        View view = null;
        try { view = (View) (withAttrs?.Invoke(new object[] {_context, new Attrs(e)}) ?? Activator.CreateInstance(type, _context)); }
        catch (TargetInvocationException x) { ExceptionDispatchInfo.Throw(x.InnerException); }

        string Attr(string name) => e.Attribute(A + name)?.Value;
        if (Attr("id") is string id) view.Id = Res.Id("Id", id.Substring(id.IndexOf('/') + 1));
        view.Visibility = Attr("visibility") switch {"gone" => ViewStates.Gone, "invisible" => ViewStates.Invisible, _ => ViewStates.Visible};
        if (view is TextView text) (text.Text, text.Hint) = (Attr("text"), Attr("hint"));
        if (Attr("src") is string src && view is ImageView image)
        {
            var name = src.Substring(src.IndexOf('/') + 1);
            Res.File(src.Substring(1, src.IndexOf('/') - 1), name); // "@drawable/NAME": the file must exist
            image.Show(name);
        }

        if (parent != null) view.LayoutParameters = parent.NewParams(Size(Attr("layout_width")), Size(Attr("layout_height")));
        if (view is ViewGroup group)
            foreach (var child in e.Elements())
                group.AddView(Build(child, group));
        return view;
    }

    private static int Size(string value) => value switch
    {
        null or "wrap_content" => ViewGroup.LayoutParams.WrapContent,
        "match_parent" or "fill_parent" => ViewGroup.LayoutParams.MatchParent,
        _ => (int) Res.Size(value.StartsWith("@dimen/") ? Res.Dimen(value.Substring(7)) : value)
    };

    private static Type Find(string name)
    {
        if (!name.Contains('.'))
            return new[] {"Widget.", "Views.", "Webkit."}.Select(ns => typeof(View).Assembly.GetType("Android." + ns + name)).FirstOrDefault(t => t != null);
        var app = Res.App;
        return (app == null ? new Assembly[0] : app.GetReferencedAssemblies().Select(Assembly.Load).Append(app))
            .Concat(AppDomain.CurrentDomain.GetAssemblies()).Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
    }

    private sealed record Attrs(XElement E) : IAttributeSet
    {
        public string GetAttributeValue(string namespaceUri, string name) => E.Attribute(XNamespace.Get(namespaceUri ?? "") + name)?.Value;
    }
}
