using System.Collections.Generic;

namespace NormeRio.Common.Datum
{
    /// <summary>
    /// An item that a Database finds by its id.
    /// </summary>
    public interface IDatum
    {
        string Id { get; }
    }

    /// <summary>
    /// Items by id.
    /// </summary>
    public class Database<T> where T : class, IDatum
    {
        readonly Dictionary<string, T> byId = new Dictionary<string, T>();

        /// <summary>
        /// Loads the items; unless appending, what was loaded before is dropped. A later item with an
        /// id already loaded replaces the earlier one.
        /// </summary>
        public void LoadFromCollection(IEnumerable<T> collection, bool append)
        {
            if (!append)
            {
                byId.Clear();
            }
            foreach (var item in collection)
            {
                byId[item.Id] = item;
            }
        }

        public T Get(string id)
        {
            return id != null && byId.TryGetValue(id, out var item) ? item : null;
        }
    }
}
