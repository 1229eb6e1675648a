/*
 * Contract for a string-keyed store: Get takes a typed fallback value next to the key, the
 * mutators return a bool, and Keys lists stored names.
 */
namespace DavinciConnector
{
    using System.Collections.Generic;

    /// <summary>
    /// Interface for persisting key:value pairs.
    /// </summary>
    public interface IPersistence
    {
        T Get<T>(string name, T def);

        bool Put(string name, object value);

        bool Remove(string name);

        bool Contains(string name);

        IList<string> Keys();
    }
}
