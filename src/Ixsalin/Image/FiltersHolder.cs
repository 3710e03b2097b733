/*
 * Stands in for a filter list that can be swapped: Set takes the values of another IFilters, and
 * Set(null) or Clear empties the held array, which is the same object Values returns.
 */
using Ixsalin.Core;


namespace Ixsalin.Image
{
	public class FiltersHolder : IFilters
    {
        private SimpleArrayHolder<IFilter> values;

		public FiltersHolder()
		{
            values = new SimpleArrayHolder<IFilter>();
		}

        public void Clear()
        {
            Set(null);
        }

        public void Set(IFilters filters)
        {
            if (filters == null)
            {
                values.Clear();
                return;
            }
            values.SetFrom(filters.Values);
        }

        public IArray<IFilter> Values
        {
            get
            {
                return this.values;
            }
        }
    }
}
