/*
 * Key/value store kept in memory for the app session as a singleton; nothing is persisted, and
 * Initialize drops all entries.
 */
using Welrinor;
using System.Collections.Generic;

public class InMemoryMap : WelrinorSingleton<InMemoryMap>
{
    private Dictionary<string, object> map = new Dictionary<string, object>();

    public void Initialize()
    {
        map = new Dictionary<string, object>();
    }

    public void Set(string key, object val)
    {
        map[key] = val;
    }

    /// <summary>
    /// Returns default(T) for a missing key; a stored value of another type makes the cast throw
    /// InvalidCastException.
    /// </summary>
    public T Get<T>(string key)
    {
        if (map.ContainsKey(key))
        {
            return (T)map[key];
        }
        return default(T);
    }

    /// <summary>
    /// Falls back to val both when the key is missing and when the stored value is null.
    /// </summary>
    public T Get<T>(string key, T val)
    {
        if (map.ContainsKey(key))
        {
            T stored = (T)map[key];
            if (stored != null)
            {
                return stored;
            }
        }

        return val;
    }
}
