// Stand-in of Android's Resources and AssetManager: ids from the app's Resource class, files from its Resources/ and Assets/ folders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Android.Content.Res;

public class Resources : Java.Lang.Object
{
    internal static readonly Resources Instance = new Resources();

    public class NotFoundException : Java.Lang.RuntimeException { public NotFoundException(string message) : base(message) { } }

    /// <summary>Resources/values/*.xml: "12dp", "12sp" or "12px" is 12 px (density 1).</summary>
    public float GetDimension(int id) => Res.Size(Res.Dimen(Res.Name("Dimension", id)));

    public int GetDimensionPixelSize(int id) => (int) Math.Round(GetDimension(id));
}

public class AssetManager : Java.Lang.Object
{
    internal static readonly AssetManager Instance = new AssetManager();

    /// <summary>Assets/NAME beside the app, case-sensitive as in an APK.</summary>
    public Stream Open(string fileName)
    {
        var path = Path.Combine(AppContext.BaseDirectory, "Assets", fileName);
        return File.Exists(path) ? File.OpenRead(path) : throw new Java.IO.FileNotFoundException(fileName);
    }
}

/// <summary>The app's resource ids (its class Resource: Layout, Id, Drawable, Dimension...) and files.</summary>
internal static class Res
{
    private static Assembly _app;
    private static Type[] _kinds = Type.EmptyTypes;
    private static Dictionary<string, Dictionary<int, string>> _names = new Dictionary<string, Dictionary<int, string>>();
    private static Dictionary<string, string> _dimens;
    private static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

    internal static Assembly App
    {
        get => _app;
        set
        {
            _app = value;
            _kinds = value.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Id") != null)?.GetNestedTypes() ?? Type.EmptyTypes;
            _names = _kinds.ToDictionary(k => k.Name, k => k.GetFields().Where(f => f.IsLiteral && f.FieldType == typeof(int))
                .GroupBy(f => (int) f.GetValue(null)).ToDictionary(g => g.Key, g => g.First().Name));
            _dimens = null;
        }
    }

    /// <summary>The name of a resource id of that kind ("Layout", "Id"...); unknown: throws, or null if !need.</summary>
    internal static string Name(string kind, int id, bool need = true) =>
        _names.TryGetValue(kind, out var m) && m.TryGetValue(id, out var name) ? name
        : need ? throw new Resources.NotFoundException($"Resource ID #0x{id:x} is no Resource.{kind}") : null;

    internal static int Id(string kind, string name) => _kinds.FirstOrDefault(k => k.Name == kind)?.GetField(name) is FieldInfo f
        ? (int) f.GetValue(null) : throw new Resources.NotFoundException($"No Resource.{kind}.{name}");

    /// <summary>Resources/KIND[-qualifier]/NAME.* (names matched ignoring case, as Xamarin lowercases them).</summary>
    internal static string File(string kind, string name)
    {
        var dirs = Directory.Exists(Root) ? new DirectoryInfo(Root).GetDirectories().Where(d => d.Name == kind || d.Name.StartsWith(kind + "-")) : null;
        return dirs?.SelectMany(d => d.GetFiles()).FirstOrDefault(f => string.Equals(f.Name.Split('.')[0], name, StringComparison.OrdinalIgnoreCase))?.FullName
               ?? throw new Resources.NotFoundException($"Resources/{kind}/{name}.* is missing");
    }

    /// <summary>A &lt;dimen name="NAME"&gt; of Resources/values/*.xml.</summary>
    internal static string Dimen(string name)
    {
        var dir = Path.Combine(Root, "values");
        _dimens ??= (Directory.Exists(dir) ? Directory.GetFiles(dir, "*.xml") : new string[0])
            .SelectMany(f => XElement.Load(f).Elements("dimen")).ToDictionary(e => (string) e.Attribute("name"), e => e.Value.Trim());
        return _dimens.TryGetValue(name, out var v) ? v : throw new Resources.NotFoundException($"No <dimen name=\"{name}\"> in Resources/values");
    }

    internal static float Size(string text) => float.Parse(Regex.Match(text, @"-?[\d.]+").Value, CultureInfo.InvariantCulture);
}
