using System.Collections;
using System.Collections.Generic;

namespace Ixsalin.Core
{
    /// <summary>
    /// Read-only IArray view over a plain array, with no copy: changes to the array show through.
    /// </summary>
    public class RawArray<T> : IArray<T>
    {
        private readonly T[] array;
        private readonly int count;

        public RawArray(T[] array) : this(array, array.Length)
        {
        }

        /// <summary>
        /// A view of the first count items only.
        /// </summary>
        public RawArray(T[] array, int count)
        {
            this.array = array;
            this.count = count;
        }

        public event SimpleHandler Updated { add { } remove { } }

        public int Count { get { return count; } }

        public T this[int index] { get { return array[index]; } }

        public T First { get { return array[0]; } }

        public T Last { get { return array[count - 1]; } }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < count; i++)
            {
                yield return array[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
