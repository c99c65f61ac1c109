/*
 * A resource dictionary that loads each source only once per process: the first dictionary given a
 * source loads it, and every later one given the same source merges that loaded dictionary instead
 * of parsing the XAML again. Controls that assign the shared styles to their Resources therefore
 * share one set of brushes and styles.
 */
namespace Mitero.WPF.Utilities;

public class SharedResourceDictionary : ResourceDictionary
{
    private static readonly Dictionary<Uri, ResourceDictionary> loaded = new();

    private Uri source;

    public new Uri Source
    {
        get => source;
        set
        {
            source = value;
            if (loaded.TryGetValue(value, out var dictionary))
            {
                MergedDictionaries.Add(dictionary);
            }
            else
            {
                base.Source = value;
                loaded.Add(value, this);
            }
        }
    }

    /// <summary>
    /// Merges the dictionary at the given source into this one.
    /// </summary>
    public void AddResource(Uri resource)
    {
        MergedDictionaries.Add(new SharedResourceDictionary { Source = resource });
    }
}
