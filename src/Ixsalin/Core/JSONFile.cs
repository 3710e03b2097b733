/*
 * Line-based parser that turns JSON laid out one token per line into a tree of JSONItemMulti,
 * JSONItemArray and JSONItemSingle. itemStack holds the open containers, innermost at index 0.
 * Opening braces and brackets push onto it, closing ones pop, and "key": value lines attach to the
 * innermost container. The first bare '{' becomes TopItem. Lines must arrive in document order,
 * because each one depends on the stack state the earlier ones left.
 */
using System;
using System.Linq;

namespace Ixsalin.Core
{
    public class JSONFile : IJSONFile
    {
        public JSONFile(IArray<string> lines = null)
        {
            itemStack = new SimpleArray<IJSONAddable>();
            if (lines != null)
            {
                AddLines(lines);
            }
        }

        public void AddLines(IArray<string> lines)
        {
            foreach (var line in lines)
            {
                AddLine(line);
            }
        }

        SimpleArray<IJSONAddable> itemStack;
        JSONItemMulti topItem;

        public void AddLine(string line)
        {
            // Blank and whitespace-only lines are skipped.
            line = line.Trim();
            if (line.Length == 0)
            {
                return;
            }
            switch (line[0])
            {
                case '{':
                    {
                        var multi = new JSONItemMulti(string.Empty);
                        // The first bare '{' becomes the root. Later bare ones, such as objects
                        // inside an array, attach to the innermost open container.
                        if (topItem == null)
                        {
                            topItem = multi;
                        }
                        else
                        {
                            itemStack[0].AddMulti(multi);
                        }
                        itemStack.Insert(0, multi);
                    }
                    return;
                case '[':
                    {
                        var array = new JSONItemArray(string.Empty);
                        // A bare '[' needs a container already open at index 0.
                        itemStack[0].AddArray(array);
                        itemStack.Insert(0, array);
                    }
                    return;
                case '}':
                case ']':
                    // Either closing token pops the innermost container without checking which
                    // kind it was.
                    itemStack.RemoveAt(0);
                    return;
            }
            int i = line.IndexOf(':');
            // With no colon inside an array, the trimmed line is added unchanged to the container
            // one level up, under the array's title. In an array called tags, the line "x", adds a
            // single titled tags with value "x", to the parent. Outside an array, the line
            // continues the previous single's value.
            if (i < 0)
            {
                //Open array value
                if (itemStack[0].IsArray)
                {
                    var array = itemStack[0];
                    itemStack[1].AddSingle(new JSONItemSingle(array.Title, line));
                    return;
                }
                //Open single value
                lastString.AddToValue(line);
                return;
            }
            // Assumes a quoted key right before the colon. For "name": "abc", the colon is at
            // index 6, so Substring(1, 4) gives name.
            string title = line.Substring(1, i - 2);
            string value = line.Substring(i + 1);
            // A value ending in '[' or '{' opens a named container and pushes it, instead of
            // producing a single.
            switch (value.Last())
            {
                case '[':
                    {
                        var array = new JSONItemArray(title);
                        itemStack[0].AddArray(array);
                        itemStack.Insert(0, array);
                    }
                    return;
                case '{':
                    {
                        var multi = new JSONItemMulti(title);
                        itemStack[0].AddMulti(multi);
                        itemStack.Insert(0, multi);
                    }
                    return;
            }
            // Drops one leading character, meant for the space after the colon, and a trailing
            // comma when present: ` "abc",` becomes "abc", then abc.
            value = value.Substring(1, value.EndsWith(",") ? value.Length - 2 : value.Length - 1);
            // Outer quotes are removed only when the value starts with one. The last character is
            // assumed to be the closing quote.
            if (value.Length > 1 && value[0] == '"')
            {
                value = value.Substring(1, value.Length - 2);
            }
            // Remembered so that following colon-less lines can be appended to it.
            lastString = new JSONItemSingle(title, value);
            itemStack[0].AddSingle(lastString);
        }
        JSONItemSingle lastString;

        public IJSONItemMulti TopItem
        {
            get
            {
                return topItem;
            }
        }
    }
}
