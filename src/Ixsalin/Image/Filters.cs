/*
 * Keeps the filter list for one filter device and stores it as a text file in a folder named from
 * the device name and serial. Set picks that file, loads any stored entries, then pads or trims
 * the list to the requested count. SaveFilters writes the list back, and it also runs when the
 * object shuts down. The file location stays null until Set is called, so saving does nothing
 * before then.
 */
using System.IO;
using System.Text;
using System.Collections.Generic;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class Filters : ArrayBase<IFilter, Filter>, IFilters
	{
        private static readonly string FilterSaveDir;
        private string fileLocation;

        /// <summary>
        /// The data folder is fixed for the whole process. One specific Tools.Company value swaps
        /// in a different folder name, so that case reads and writes a separate set of filter
        /// files.
        /// </summary>
        static Filters()
        {
            FilterSaveDir = Tools.GetDataDir("IxsalinFilters", false);
            if (Tools.Company == Company.DORVILIA)
            {
                FilterSaveDir = Tools.GetDataDir("DORVILIAFilters", false);
            }
        }

		public Filters()
			: base()
		{
		}

        public Filters(string name, string serial, int nFilter)
            : this()
        {
            // Path.Combine would treat a slash in the device name as a folder separator, so this
            // one known name is rewritten before the path is built.
            if (name == "EFW2/3")
            {
                name = "EFW2-3";
            }
            Set(name, serial, nFilter);
        }

        protected override void DoShutdown()
        {
            base.DoShutdown();

            SaveFilters();
        }

        /// <summary>
        /// An nFilter of -1 keeps exactly what the file holds, or an empty list when there is no
        /// file. Any other value forces the list to that length.
        /// </summary>
        public void Set(string name, string serial, int nFilter)
        {
            fileLocation = Path.Combine(FilterSaveDir, name, serial, "Filters.txt");

            // Starts from an empty list, so a repeated call does not append to a previous device's
            // filters.
            Clear(true);

            if (File.Exists(fileLocation))
            {
                using (StreamReader reader = new StreamReader(fileLocation))
                {
                    while (!reader.EndOfStream)
                    {
                        string line = reader.ReadLine();
                        if (!string.IsNullOrWhiteSpace(line))
                        {
                            // Only lines with exactly three '|'-separated fields are loaded; all
                            // other lines are skipped silently. If the first field is not an
                            // integer, int.Parse throws.
                            var parts = line.Split('|');
                            if (parts.Length == 3)
                            {
                                Add(new Filter(int.Parse(parts[0]), parts[1], parts[2]), true);
                            }
                        }
                    }
                }
                if (nFilter == -1)
                {
                    return;
                }
                if (nFilter != Count)
                {
                    int toAdd, curItems, i;
                    // Missing filters are appended, numbered after the loaded ones. With 5 loaded
                    // and nFilter 8, "Filter 6", "Filter 7" and "Filter 8" are added, each with
                    // "0" as the third field.
                    if (nFilter > Count)
                    {
                        toAdd = nFilter - Count;
                        curItems = Count;
                        for (i = 0; i < toAdd; i++)
                        {
                            Add(new Filter(curItems + 1 + i, string.Format("Filter {0}", curItems + 1 + i), "0"), true);
                        }
                    }
                    else
                    {
                        // Surplus filters are removed from the end. With 8 loaded and nFilter 5,
                        // indices 7, 6 and 5 are removed in that order.
                        int toRemove = Count - nFilter, j, from;
                        for (j = 0, from = Count, i = Count; i > from - toRemove; i--, j++)
                        {
                            RemoveAt(i - 1, true);
                        }
                    }                    
                }
            }
            else
            {
                if (nFilter == -1)
                {
                    return;
                }
                for (int i = 1; i <= nFilter; i++)
                {
                    Add(new Filter(i, string.Format("Filter {0}", i), "0"), true);
                }
            }
        }

        public void SaveFilters()
        {
            if (fileLocation == null)
            {
                return;
            }
            Tools.CreateDirectoryForFile(fileLocation);

            if (File.Exists(fileLocation))
            {
                List<string> lines = new List<string>();
                StringBuilder builder = new StringBuilder();
                using (StreamReader reader = new StreamReader(fileLocation))
                {
                    while (!reader.EndOfStream)
                    {
                        string line = reader.ReadLine();
                        builder.AppendLine(line);
                    }
                }
                // Splitting on every line-break form, with the trailing newline that AppendLine
                // adds, leaves a blank last entry. The writer drops it along with any other blank
                // line.
                lines = new List<string>(builder.ToString().Split(new string[]{"\r\n", "\r", "\n"}, System.StringSplitOptions.None));
                
                for (int i = 0; i < Count; i++)
                {
                    if (i >= lines.Count)
                    {
                        lines.Add(this[i].ToString().Trim());
                    }
                    else
                    {
                        lines[i] = this[i].ToString().Trim();
                    }
                }
                using (StreamWriter writer = new StreamWriter(fileLocation, false))
                {
                    foreach (var line in lines)
                    {
                        if (!string.IsNullOrWhiteSpace(line))
                        {
                            writer.WriteLine(line);
                        }
                    }
                }
            }
            else
            {
				// With no file yet, each filter is written untrimmed through its ToString. The
				// loader accepts only lines made of three '|'-separated fields.
				using (StreamWriter writer = new StreamWriter(fileLocation, false))
				{
					foreach (var item in this)
					{
                        writer.WriteLine(item);
					}
				}
            }
        }

        /// <summary>
        /// Returns this collection itself, not a copy, so callers see later changes.
        /// </summary>
        public IArray<IFilter> Values
        {
            get
            {
                return this;
            }
        }
	}
}
