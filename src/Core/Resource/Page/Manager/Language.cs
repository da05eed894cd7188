using System.Collections.Generic;
using System.IO;

namespace Core.Resource.Page.Manager
{
    public enum Locale
    {
        English
    }

    /// <summary>
    /// The app's texts in one language, read from the text resource shipped in the app.
    /// </summary>
    public class Language
    {
        private readonly IDictionary<string, string> _texts;

        public Language(IDictionary<string, string> texts)
        {
            _texts = texts;
        }

        public string this[string key] => _texts.TryGetValue(key, out var text) ? text : key;

        public static Language FromResource(Locale locale)
        {
            var name = "Core.Resource." + (locale == Locale.English ? "en" : locale.ToString()) + ".txt";
            using (var stream = typeof(Language).Assembly.GetManifestResourceStream(name))
            using (var reader = new StreamReader(stream))
                return new Language(new KeyValueParser().Parse(reader.ReadToEnd()));
        }
    }

    /// <summary>
    /// Reads "key=value" lines; blank lines and lines starting with # are skipped, "\n" is a line break.
    /// </summary>
    public class KeyValueParser : IParser
    {
        public IDictionary<string, string> Parse(string txt)
        {
            var result = new Dictionary<string, string>();
            foreach (var raw in txt.Split('\n'))
            {
                var line = raw.Trim();
                var split = line.IndexOf('=');
                if (line.Length == 0 || line[0] == '#' || split < 0) continue;
                result[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim().Replace("\\n", "\n");
            }

            return result;
        }
    }
}
