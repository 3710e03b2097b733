/*
 * Writes exception reports to text files in the directory set by Init and passes the same text to
 * registered notifiers. Every method takes one static lock, so reports from different threads are
 * written one at a time. C# locks are re-entrant, so the nested calls to GetText and
 * WriteExceptionToFile do not deadlock. Until an Init succeeds, WriteException does nothing.
 */
using System;
using System.Text;
using System.IO;

namespace Ixsalin.Core
{
    public class CrashReporter
    {
        #region Public Methods

        public static void Init(string dir)
        {
            lock(padlock)
            { 
                CrashDir = dir;

                try
                {
                    Tools.CreateDirectory(dir, false);
                    // CrashDir is set even when creating the directory fails; the exception is
                    // swallowed, and IsInit keeps its earlier value.
                    IsInit = true;

                    if (notifiers == null)
                        notifiers = new SimpleArray<ICrashReportNotifier>();
                }
                catch (Exception)
                {
                }
            }
        }

        public static void AddNotifier(ICrashReportNotifier notifier)
        {
            lock (padlock)
            {
                // notifiers exists only after a successful Init, so AddNotifier must be called
                // after Init.
                notifiers.Add(notifier, true);
            }
        }
        
        public static void WriteException(string title, Exception e)
        {
            lock(padlock)
            { 
                if (!IsInit)
                    return;

                if (e is System.Threading.ThreadAbortException)
                    return;

                var text = GetText(e);
                WriteExceptionToFile(title, text);
                System.Console.WriteLine(text);

                foreach(var notifier in notifiers)
                {
                    try
                    {
                        notifier.WriteException(title, text);
                    }
                    catch (System.Exception e2)
                    {
                        // A failing notifier is logged to its own file, and the remaining
                        // notifiers still run.
                        WriteExceptionToFile("WriteException-Notifier", GetText(e2));
                    }
                }

            }
        }



        static void WriteExceptionToFile(string title, string text)
        {
            lock(padlock)
            { 
                if (!IsInit)
                    return;

                var file = Tools.GetNewFileName(CrashDir, title, "txt");

                // Opens in append mode and closes the file after the single write.
                using (StreamWriter w = new StreamWriter(file, true))
                {
                    w.WriteLine(text);
                }            
            }
        }

        static string GetText(Exception e)
        {
            lock(padlock)
            { 
                var text = new StringBuilder();

                text.AppendLine("Exception");
                text.AppendLine(e.ToString());

                if (e.Message == null)
                {
                    text.AppendLine("Message is null??");
                }
                else
                {
                    text.AppendLine("Message");
                    text.AppendLine(e.Message.ToString());
                }

                if (e.StackTrace == null)
                {
                    text.AppendLine("StackTrace is null??");
                }
                else
                {
                    text.AppendLine("StackTrace");
                    text.AppendLine(e.StackTrace.ToString());
                }

                return text.ToString();
            }
        }
 
        #endregion

        #region Privates
        static bool IsInit = false;
        static string CrashDir = string.Empty;
        static object padlock = new object();
        static SimpleArray<ICrashReportNotifier> notifiers;
        #endregion Privates
    }
}
