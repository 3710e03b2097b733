/*
 * Node types for the parsed JSON tree. The base stores a kind and a title passed through
 * Tools.MakeCamelCase. JSONItemSingle holds a raw string and parses it on demand into bool, int,
 * double or DateTime. JSONItemMulti keeps separate lists of singles, nested objects and arrays,
 * with case-insensitive first-match lookups by title. JSONItemArray keeps only nested objects.
 * IsArray lets JSONFile tell the two container kinds apart.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Ixsalin.Core
{
    public class JSONItemBase : IJSONItem
    {
        protected JSONItemBase(JSONItemType type, string title)
        {
            Type = type;
            // Titles are stored camel-cased. The lookups in JSONItemMulti ignore case, so callers
            // can pass property names directly.
            Title = Tools.MakeCamelCase(title);
        }

        public JSONItemType Type { get; private set; }

        public string Title { get; private set; }
    }

    public class JSONItemSingle : JSONItemBase, IJSONItemSingle
    {
        string value;
        public JSONItemSingle(string title, string value) : base(JSONItemType.Single, title)
        {
            // The literal null becomes an empty string, so TryGetString on a null field succeeds
            // with "", while the numeric parses fail.
            if (value == "null")
            {
                value = string.Empty;
            }
            this.value = value;
        }

        public string Value
        {
            get
            {
                return value;
            }
        }

        /// <summary>
        /// Appends with no separator. JSONFile uses it to join continuation lines onto the last
        /// single.
        /// </summary>
        public void AddToValue(string value)
        {
            this.value += value;
        }

        public override string ToString()
        {
            return string.Format("Single: {0} {1}", Title, value);
        }

        public bool TryGetBool(out bool value)
        {
            // bool.TryParse accepts true/false in any letter case. Anything else, including 1 or
            // 0, fails.
            return bool.TryParse(this.value, out value);
        }

        public bool TryGetInt(out int value)
        {
            // Whole numbers only. For example, "12.0" fails and leaves value at 0.
            return int.TryParse(this.value, out value);
        }

        /// <summary>
        /// AllowThousands lets "1,234.5" parse as 1234.5.
        /// </summary>
        public bool TryGetDouble(out double value)
        {
            // Parses with the invariant culture, so the decimal separator is always a dot.
            return double.TryParse(this.value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value);
        }

        public bool TryGetDateTime(out DateTime dt)
        {
            // The date format accepted is whatever Tools.TryParseDateTime supports.
            return Tools.TryParseDateTime(value, out dt);
        }
    }

    public class JSONItemMulti : JSONItemBase, IJSONItemMulti
    {
        public JSONItemMulti(string title) : base(JSONItemType.Multi, title)
        {
            singleItems = new SimpleArray<IJSONItemSingle>();
            multiItems = new SimpleArray<IJSONItemMulti>();
            arrayItems = new SimpleArray<IJSONItemArray>();
        }

        SimpleArray<IJSONItemSingle> singleItems;
        SimpleArray<IJSONItemMulti> multiItems;
        SimpleArray<IJSONItemArray> arrayItems;

        public IJSONItemSingle AddSingle(IJSONItemSingle item)
        {
            singleItems.Add(item);
            return item;
        }

        public IJSONItemMulti AddMulti(IJSONItemMulti item)
        {
            multiItems.Add(item);
            return item;
        }

        public IJSONItemArray AddArray(IJSONItemArray item)
        {
            arrayItems.Add(item);
            return item;
        }

        /// <summary>
        /// Succeeds whenever a single with that title exists, including one whose JSON value was
        /// null and is now empty.
        /// </summary>
        public bool TryGetString(string title, out string value)
        {
            var item = TryGetSingle(title);
            if (item != null)
            {
                value = item.Value;
                return true;
            }
            value = string.Empty;
            return false;
        }

        /// <summary>
        /// The typed getters return false with a default when the title is missing. When it is
        /// present but does not parse, the single's parse result is passed through.
        /// </summary>
        public bool TryGetBool(string title, out bool value)
        {
            var item = TryGetSingle(title);
            if (item == null)
            {
                value = false;
                return false;
            }
            return item.TryGetBool(out value);
        }

        public bool TryGetInt(string title, out int value)
        {
            var item = TryGetSingle(title);
            if (item == null)
            {
                value = 0;
                return false;
            }
            return item.TryGetInt(out value);
        }

        public bool TryGetDouble(string title, out double value)
        {
            var item = TryGetSingle(title);
            if (item == null)
            {
                value = 0;
                return false;
            }
            return item.TryGetDouble(out value);
        }

        public bool TryGetDateTime(string title, out DateTime value)
        {
            var item = TryGetSingle(title);
            if (item == null)
            {
                value = DateTime.MinValue;
                return false;
            }
            return item.TryGetDateTime(out value);
        }

        public IJSONItemSingle TryGetSingle(string title)
        {
            // string.Compare with ignoreCase true. With duplicate titles, the first one added
            // wins.
            return singleItems.FirstOrDefault(i => string.Compare(i.Title, title, true) == 0);
        }

        public IJSONItemMulti TryGetMulti(string title)
        {
            return multiItems.FirstOrDefault(i => string.Compare(i.Title, title, true) == 0);
        }

        public IJSONItemArray TryGetArray(string title)
        {
            return arrayItems.FirstOrDefault(i => string.Compare(i.Title, title, true) == 0);
        }

        public override string ToString()
        {
            return string.Format("Multi: {0}", Title);
        }


        /// <summary>
        /// JSONFile checks this to decide whether a colon-less line is an array element.
        /// </summary>
        public bool IsArray
        {
            get
            {
                return false;
            }
        }
    }

    public class JSONItemArray : JSONItemBase, IJSONItemArray
    {
        public JSONItemArray(string title) : base(JSONItemType.Array, title)
        {
            multiItems = new SimpleArray<IJSONItemMulti>();
        }

        SimpleArray<IJSONItemMulti> multiItems;

        /// <summary>
        /// Arrays store only nested objects. A single or array passed here is returned without
        /// being kept, so Items never includes it.
        /// </summary>
        public IJSONItemSingle AddSingle(IJSONItemSingle item)
        {
            return item;
        }

        public IJSONItemMulti AddMulti(IJSONItemMulti item)
        {
            multiItems.Add(item);
            return item;
        }

        public IJSONItemArray AddArray(IJSONItemArray item)
        {
            return item;
        }

        /// <summary>
        /// Holds only the objects added through AddMulti, in insertion order.
        /// </summary>
        public IArray<IJSONItemMulti> Items
        {
            get
            {
                return multiItems;
            }
        }

        public override string ToString()
        {
            return string.Format("Array: {0}", Title);
        }


        public bool IsArray
        {
            get
            {
                return true;
            }
        }
    }
}
