/*
 * Reports an exception given a title and the error text.
 */
namespace Ixsalin.Core
{
    public interface ICrashReportNotifier
    {
        void WriteException(string title, string errorText);
    }
}
