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

        public RawArray(T[] array)
        {
            this.array = array;
        }

        public event SimpleHandler Updated { add { } remove { } }

        public int Count { get { return array.Length; } }

        public T this[int index] { get { return array[index]; } }

        public T First { get { return array[0]; } }

        public T Last { get { return array[array.Length - 1]; } }

        public IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>)array).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return array.GetEnumerator();
        }
    }
}
