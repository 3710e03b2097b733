/*
 * One CSV entry: a numeric title id with its text value.
 */
namespace Ixsalin.Core
{
    public interface ICSVItem
    {
        int TitleID{get;}
        string Value{get;}
    }
}
