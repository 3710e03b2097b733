using System;
using System.IO;
using System.Reflection;

namespace Ixsalin.Core
{
    public class CSVFile
    {
        /// <summary>
        /// Read a given file and parse the file into type T, assuming comma separated with the first line discarded unless includeFirstLine is set
        /// </summary>
        /// <typeparam name="T">The type of the object to read.</typeparam>
        /// <param name="file">The full path to the file.</param>
        /// <param name="includeFirstLine">Include the first line?</param>
        /// <returns>Array of objects of type T</returns>
        public static IArray<T> ReadFromFile<T>(string file, bool includeFirstLine)
        {
            return IxsalinObjectConstructor.CreateObject<CSVSimpleArrayClass<T>>(CreateRawObject<T>(file, includeFirstLine)).Items;
        }
        /// <summary>
        /// Read a given file and parse the file into type T, and store the objects into IT, assuming comma separated
        /// </summary>
        /// <typeparam name="IT">The interface type.</typeparam>
        /// <typeparam name="T">The concrete type.</typeparam>
        /// <param name="file">The full path to the file.</param>
        /// <param name="includeFirstLine">Include the first line?</param>
        /// <returns>Array of objects of type IT</returns>
        public static IArray<IT> ReadFromFile<IT, T>(string file, bool includeFirstLine) where T : IT
        {
            return new PublicArray<IT, T>(IxsalinObjectConstructor.CreateObject<CSVSimpleArrayClass<T>>(CreateRawObject<T>(file, includeFirstLine)).Items);
        }
        /// <summary>
        /// Builds a raw object tree with an "Items" array, one entry per line, which the object
        /// constructor then maps onto T.
        /// </summary>
        private static IxsalinRawObject CreateRawObject<T>(string file, bool includeFirstLine)
        {
            IxsalinRawObject rawFilter = new IxsalinRawObject();
            SimpleArray<IxsalinRawObject> items = rawFilter.AddArray("Items");
            PropertyInfo[] pInfo = ReflectionHelper.GetProperties<T>();
            // A missing file yields an empty Items array rather than an error.
            if (!File.Exists(file))
                return rawFilter;

            using (IxsalinFileReader reader = new IxsalinFileReader(file))
            {

                // When the first line is excluded it is read and discarded as a header line.
                if (!includeFirstLine)
                    reader.ReadLine();

                while (!reader.EndOfStream)
                {
                    var line = reader.ReadLine();
                    // Plain comma split, so quoted fields that contain commas are cut apart.
                    string[] input = line.Split(',');
                    // Columns map to properties by position; extra columns are dropped and missing
                    // ones leave those properties unset.
                    int min = input.Length;
                    if (min > pInfo.Length)
                        min = pInfo.Length;

                    // An entry is added even for a blank line, giving an object with only its
                    // first property set to an empty string.
                    var entry = items.Add(new IxsalinRawObject());
                    for (int index = 0; index < min; ++index)
                        entry.AddValue(pInfo[index].Name, input[index]);
                }
            }
            return rawFilter;

        }
        private class CSVSimpleArrayClass<T>
        {
            public SimpleArray<T> Items { get; set; }
        }
    }
    public class CSVParser
    {
        public CSVParser()
        {

        }
    }
}
