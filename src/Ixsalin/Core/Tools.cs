using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;

namespace Ixsalin.Core
{
    /// <summary>
    /// General helpers: firing handlers, names of properties, folders and files of the
    /// application, and conversions of text and bytes.
    /// </summary>
    public static class Tools
    {
        private const string DateTimeFileFormat = "yyyy-MM-dd_HH-mm-ss";

        public static Company Company { get; set; } = Company.Ixsalin;

        public static IxsalinApplicationType ApplicationType { get; set; }

        #region Handlers

        public static void FireHandler(SimpleHandler handler)
        {
            handler?.Invoke();
        }

        public static void FireHandler<T>(SimpleHandler<T> handler, T t)
        {
            handler?.Invoke(t);
        }

        public static void FireHandler<T1, T2>(SimpleHandler<T1, T2> handler, T1 t1, T2 t2)
        {
            handler?.Invoke(t1, t2);
        }

        public static void FireHandler<T>(StandardHandler<T> handler, T t)
        {
            handler?.Invoke(t);
        }

        public static void FireHandler(this EventHandler handler, object sender)
        {
            handler?.Invoke(sender, EventArgs.Empty);
        }

        public static void PerformAction(Action action)
        {
            action?.Invoke();
        }

        public static void PerformAction<T>(Action<T> action, T t)
        {
            action?.Invoke(t);
        }

        /// <summary>
        /// False when there is no function.
        /// </summary>
        public static bool PerformFunction(Func<bool> function)
        {
            return function != null && function();
        }

        /// <summary>
        /// Sets the value and fires the handler, only when the value changes.
        /// </summary>
        public static bool UpdateStruct<T>(ref T current, T newValue, SimpleHandler handler) where T : struct
        {
            if (current.Equals(newValue))
            {
                return false;
            }
            current = newValue;
            FireHandler(handler);
            return true;
        }

        public static bool UpdateStruct<T>(ref T current, T newValue, EventHandler handler, object sender = null) where T : struct
        {
            if (current.Equals(newValue))
            {
                return false;
            }
            current = newValue;
            FireHandler(handler, sender);
            return true;
        }

        public static bool AreTheSame<T>(T one, T two)
        {
            return EqualityComparer<T>.Default.Equals(one, two);
        }

        public static void SwapValues<T>(ref T one, ref T two)
        {
            T temp = one;
            one = two;
            two = temp;
        }

        #endregion

        #region Names and types

        /// <summary>
        /// The name of the property in a lambda such as () =&gt; Speed.
        /// </summary>
        public static string GetPropertyName<T>(Expression<Func<T>> expression)
        {
            Expression body = expression.Body;
            if (body is UnaryExpression unary)
            {
                body = unary.Operand;
            }
            return ((MemberExpression)body).Member.Name;
        }

        /// <summary>
        /// "ExposureTime" becomes "Exposure Time".
        /// </summary>
        public static string RemoveCamelCase(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            var builder = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (i > 0 && char.IsUpper(c) && !char.IsUpper(text[i - 1]) && text[i - 1] != ' ')
                {
                    builder.Append(' ');
                }
                builder.Append(c);
            }
            return builder.ToString();
        }

        /// <summary>
        /// "Exposure time" becomes "ExposureTime".
        /// </summary>
        public static string MakeCamelCase(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            var builder = new StringBuilder();
            bool upper = true;
            foreach (char c in text)
            {
                if (char.IsWhiteSpace(c))
                {
                    upper = true;
                    continue;
                }
                builder.Append(upper ? char.ToUpperInvariant(c) : c);
                upper = false;
            }
            return builder.ToString();
        }

        /// <summary>
        /// The backing field name for a property name: "Speed" becomes "speed".
        /// </summary>
        public static string MakeFieldName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }
            return char.ToLowerInvariant(name[0]) + name.Substring(1);
        }

        public static bool TypeImplementsInterface<T>(this Type type)
        {
            return typeof(T).IsAssignableFrom(type);
        }

        public static Type GetGenericArgument(this Type type, int index)
        {
            return type.GetGenericArguments()[index];
        }

        public static string GetApplicationVersionDescription()
        {
            var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            var name = assembly.GetName();
            return string.Format("{0} {1}", name.Name, name.Version);
        }

        #endregion

        #region Folders and files

        private static string CompanyDir(Environment.SpecialFolder folder)
        {
            return Path.Combine(Environment.GetFolderPath(folder, Environment.SpecialFolderOption.Create), Company.ToString());
        }

        /// <summary>
        /// The application's own data folder, such as its settings.
        /// </summary>
        public static string GetDataDir(string appName, bool createDir = true)
        {
            string dir = Path.Combine(CompanyDir(Environment.SpecialFolder.LocalApplicationData), appName);
            if (createDir)
            {
                CreateDirectory(dir);
            }
            return dir;
        }

        /// <summary>
        /// The application's folder among the user's documents.
        /// </summary>
        public static string GetUserDir(string appName)
        {
            return CreateDirectory(Path.Combine(CompanyDir(Environment.SpecialFolder.Personal), appName));
        }

        public static string GetDebugDir(string appName)
        {
            return CreateDirectory(Path.Combine(GetDataDir(appName), "Debug"));
        }

        public static string GetErrorDir(string appName)
        {
            return CreateDirectory(Path.Combine(GetDataDir(appName), "Errors"));
        }

        /// <summary>
        /// Creates the folder if it is missing. With throwOnError false a folder that cannot be
        /// made is left as it is.
        /// </summary>
        public static string CreateDirectory(string dir, bool throwOnError = true)
        {
            try
            {
                Directory.CreateDirectory(dir);
            }
            catch (Exception)
            {
                if (throwOnError)
                {
                    throw;
                }
            }
            return dir;
        }

        public static string CreateDirectoryForFile(string file)
        {
            CreateDirectory(Path.GetDirectoryName(file));
            return file;
        }

        /// <summary>
        /// Creates an empty file, replacing any that is there.
        /// </summary>
        public static bool CreateFile(string file, bool throwOnError = true)
        {
            try
            {
                CreateDirectoryForFile(file);
                File.Create(file).Dispose();
                return true;
            }
            catch (Exception)
            {
                if (throwOnError)
                {
                    throw;
                }
                return false;
            }
        }

        public static bool DeleteFile(string file)
        {
            if (!File.Exists(file))
            {
                return false;
            }
            File.Delete(file);
            return true;
        }

        public static void DeleteDirectoryAndSubDirectories(string dir)
        {
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// The path with the user's home folder shown as "~".
        /// </summary>
        public static string GetShortDirPath(string path)
        {
            string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            if (!string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(home) && path.StartsWith(home, StringComparison.Ordinal))
            {
                return "~" + path.Substring(home.Length);
            }
            return path;
        }

        public static string GetDateTimeStringForFile(DateTime dateTime)
        {
            return dateTime.ToString(DateTimeFileFormat, CultureInfo.InvariantCulture);
        }

        public static bool TryParseDateTime(string text, out DateTime dateTime)
        {
            if (DateTime.TryParseExact(text, DateTimeFileFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime))
            {
                return true;
            }
            return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime);
        }

        /// <summary>
        /// A sub folder of dir named after name and the time, such as "Flats_2024-01-31_22-10-05".
        /// </summary>
        public static string GetDirectoryName(string dir, string name, DateTime dateTime)
        {
            return Path.Combine(dir, string.Format("{0}_{1}", name, GetDateTimeStringForFile(dateTime)));
        }

        public static string GetDirectoryNameNow(string dir, string name)
        {
            return GetDirectoryName(dir, name, DateTime.Now);
        }

        /// <summary>
        /// A file name in dir that is not taken yet: title.ext, then title_1.ext and so on.
        /// </summary>
        public static string GetNewFileName(string dir, string title, string extension)
        {
            string file = Path.Combine(dir, string.Format("{0}.{1}", title, extension));
            for (int i = 1; File.Exists(file); i++)
            {
                file = Path.Combine(dir, string.Format("{0}_{1}.{2}", title, i, extension));
            }
            return file;
        }

        #endregion

        #region Text and bytes

        public static byte[] StringToBytes(string text)
        {
            return Encoding.UTF8.GetBytes(text);
        }

        public static string BytesToString(byte[] bytes)
        {
            return Encoding.UTF8.GetString(bytes);
        }

        public static string BytesToHexString(byte[] bytes)
        {
            var builder = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
            {
                builder.Append(b.ToString("X2", CultureInfo.InvariantCulture));
            }
            return builder.ToString();
        }

        public static byte[] HexStringToBytes(string text)
        {
            var bytes = new byte[text.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = byte.Parse(text.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            return bytes;
        }

        #endregion
    }
}
