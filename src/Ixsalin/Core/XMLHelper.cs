using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace Ixsalin.Core
{
    /// <summary>
    /// Saves objects and lists to XML files and reads them back, through an ObjectDecomposition of
    /// the type given. The root element carries the name given; reading a missing or unreadable
    /// file returns false and leaves the object as it is.
    /// </summary>
    public static class XMLHelper
    {
        public static bool ReadFromXML(this Type type, string file, string rootName, object host)
        {
            XElement root = Load(file, rootName);
            if (root == null)
            {
                return false;
            }
            return new ObjectDecomposition(type, false).ReadFromXml(root, host);
        }

        public static bool ReadFromXML<T>(string file, T host)
        {
            return ReadFromXML(host.GetType(), file, host.GetType().Name, host);
        }

        public static void SaveToXML(this Type type, string file, string rootName, object host, bool saveAll = false)
        {
            var decomposition = new ObjectDecomposition(type, saveAll);
            Write(file, rootName, writer => decomposition.WriteToXml(writer, host));
        }

        public static void SaveToXML<T>(string file, T host)
        {
            SaveToXML(typeof(T), file, typeof(T).Name, host);
        }

        public static void SaveListToXML<T>(this SimpleArray<T> list, string file, string rootName)
        {
            var decomposition = new ObjectDecomposition(typeof(T), false);
            Write(file, rootName, writer =>
            {
                foreach (T item in list)
                {
                    writer.WriteStartElement("Item");
                    decomposition.WriteToXml(writer, item);
                    writer.WriteEndElement();
                }
            });
        }

        /// <summary>
        /// Replaces the list's items with those in the file; each item needs a public
        /// parameterless constructor.
        /// </summary>
        public static bool ReadListFromXML<T>(this SimpleArray<T> list, string file, string rootName)
        {
            XElement root = Load(file, rootName);
            if (root == null)
            {
                return false;
            }
            var decomposition = new ObjectDecomposition(typeof(T), false);
            list.Clear();
            foreach (XElement element in root.Elements("Item"))
            {
                T item = Activator.CreateInstance<T>();
                if (decomposition.ReadFromXml(element, item))
                {
                    list.Add(item, false);
                }
            }
            list.FireUpdated();
            return true;
        }

        private static XElement Load(string file, string rootName)
        {
            if (!File.Exists(file))
            {
                return null;
            }
            try
            {
                XElement root = XDocument.Load(file).Root;
                return root != null && root.Name.LocalName == rootName ? root : null;
            }
            catch (XmlException)
            {
                return null;
            }
        }

        private static void Write(string file, string rootName, Action<XmlWriter> writeContent)
        {
            Tools.CreateDirectoryForFile(file);
            var settings = new XmlWriterSettings { Indent = true };
            using (XmlWriter writer = XmlWriter.Create(file, settings))
            {
                writer.WriteStartElement(rootName);
                writeContent(writer);
                writer.WriteEndElement();
            }
        }
    }
}
