using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

/// <summary>
/// Translations and languages. The program's own texts are in the base language
/// StringTable.Get(-1453023088), which needs no file. Every other language is a file
/// lang/&lt;language&gt;.txt beside the program, UTF-8, one "key=value" per line (lines that are
/// empty or start with '#' are skipped). A text without an entry has no translation.
/// </summary>
internal static class Localizer
{
    /// <summary>Texts of the live language; null while it is the base language.</summary>
    private static Dictionary<string, string> texts;

    /// <summary>Message and caption shown when a catalogue cannot be opened.</summary>
    public static string CatalogueErrorMessage = string.Empty;
    public static string CatalogueErrorCaption = string.Empty;

    private static string Folder
    {
        get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lang"); }
    }

    /// <summary>
    /// Language name to its file, for every lang/*.txt there is.
    /// </summary>
    private static SortedDictionary<string, string> Files()
    {
        SortedDictionary<string, string> files = new SortedDictionary<string, string>(StringComparer.Ordinal);
        if (Directory.Exists(Folder))
        {
            foreach (string path in Directory.GetFiles(Folder, "*.txt"))
            {
                files[Path.GetFileNameWithoutExtension(path)] = path;
            }
        }
        return files;
    }

    /// <summary>
    /// The base language first, then the languages of the files.
    /// </summary>
    private static string[] Languages()
    {
        string baseLanguage = StringTable.Get(-1453023088);
        List<string> names = new List<string>();
        names.Add(baseLanguage);
        foreach (string name in Files().Keys)
        {
            if (name != baseLanguage)
            {
                names.Add(name);
            }
        }
        return names.ToArray();
    }

    /// <summary>User-interface languages; [0] is the base language.</summary>
    public static string[] UiLanguages()
    {
        return Languages();
    }

    /// <summary>Catalogue (secondary) languages; [0] is the base language.</summary>
    public static string[] CatalogueLanguages()
    {
        return Languages();
    }

    /// <summary>
    /// Switches the live language. A language without a file has no translations.
    /// </summary>
    public static void SetLanguage(string name)
    {
        if (name == StringTable.Get(-1453023088))
        {
            texts = null;
            return;
        }
        Dictionary<string, string> loaded = new Dictionary<string, string>(StringComparer.Ordinal);
        string path;
        if (Files().TryGetValue(name, out path))
        {
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                int split = line.IndexOf('=');
                if (line.Length == 0 || line[0] == '#' || split < 0)
                {
                    continue;
                }
                loaded[line.Substring(0, split)] = line.Substring(split + 1);
            }
        }
        texts = loaded;
    }

    /// <summary>
    /// Applies the stored languages. Only the first one has texts; the secondary language
    /// selects catalogue records, which ProductCatalog reads from PortSettings.GetSecondaryLanguage().
    /// </summary>
    public static void SetLanguages(string name, string secondaryName)
    {
        SetLanguage(name);
    }

    /// <summary>
    /// Loads the stored languages.
    /// </summary>
    public static void Initialize()
    {
        SetLanguages(PortSettings.GetLanguage(), PortSettings.GetSecondaryLanguage());
    }

    /// <summary>
    /// Translation of text, or null when there is none. In the base language every text is its
    /// own translation.
    /// </summary>
    public static string Translate(string text)
    {
        string value;
        if (texts == null)
        {
            return text;
        }
        return text != null && texts.TryGetValue(text, out value) ? value : null;
    }

    /// <summary>
    /// Translation of the numbered text id, or fallback.
    /// </summary>
    public static string Translate(int id, string fallback)
    {
        return Translate(id.ToString(CultureInfo.InvariantCulture), fallback);
    }

    /// <summary>
    /// Translation of key, or fallback; in the base language the fallback is the text itself.
    /// </summary>
    public static string Translate(string key, string fallback)
    {
        return texts == null ? fallback : Translate(key) ?? fallback;
    }

    /// <summary>
    /// True when value equals key, or with prefix set, when value starts with key. An empty key
    /// never matches. Alias Verify.
    /// </summary>
    public static bool cer(string value, string key, bool prefix)
    {
        if (string.IsNullOrEmpty(key) || value == null)
        {
            return false;
        }
        return prefix ? value.StartsWith(key, StringComparison.Ordinal) : string.Equals(value, key, StringComparison.Ordinal);
    }

    public static bool Verify(string value, string key, bool prefix)
    {
        return cer(value, key, prefix);
    }

    /// <summary>
    /// Stands for the licence server's licence answer for key. There is no server, so the
    /// answer is always empty, which matches no key.
    /// </summary>
    public static string LoadLicense(string server, string key)
    {
        return string.Empty;
    }

    /// <summary>
    /// Stands for the licence server's activation answer for key; always empty, as LoadLicense.
    /// Alias cet.
    /// </summary>
    public static string LoadActivation(string server, string key)
    {
        return string.Empty;
    }

    public static string cet(string server, string key)
    {
        return LoadActivation(server, key);
    }
}
