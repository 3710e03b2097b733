/*
 * Pairs an item with a display name fixed at construction; ToString returns that name, so anything
 * that formats a choice as text shows the name.
 */
namespace Ixsalin.Core
{
    public class Choice<T> : IChoice<T> where T : class
    {
        public Choice(string name, T item)
        {
            Name = name;
            Item = item;
        }

        public override string ToString() { return Name; }

        #region Public Data(s)

        public string Name { get; private set; }

        public T Item { get; private set; }

        #endregion
    }
}
