/*
 * Immutable pair of a numeric title ID and a string value, both fixed by the constructor.
 */
namespace Ixsalin.Core
{
    public class CSVItem : ICSVItem
    {
        public CSVItem(int id, string value)
        {
            this.TitleID = id;
            this.Value = value;
        }
        public int TitleID { get; private set; }
        public string Value { get; private set; }
    }
}
