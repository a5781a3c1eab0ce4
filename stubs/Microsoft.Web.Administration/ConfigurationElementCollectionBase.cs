// Stand-in for Microsoft.Web.Administration (IIS 7+ management API): the base of its element
// collections (sites, bindings, applications, virtual directories, application pools). Each
// collection adds its own Add and lookup by key; counting, indexing, removal and enumeration are
// the same for all of them, as in the real library.
using System.Collections.Generic;

namespace Microsoft.Web.Administration
{
    public abstract class ConfigurationElementCollectionBase<T> : IEnumerable<T>
    {
        protected readonly List<T> Elements = new List<T>();

        public int Count
        {
            get { return Elements.Count; }
        }

        public T this[int index]
        {
            get { return Elements[index]; }
        }

        public void Remove(T element)
        {
            Elements.Remove(element);
        }

        public void Clear()
        {
            Elements.Clear();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Elements.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
