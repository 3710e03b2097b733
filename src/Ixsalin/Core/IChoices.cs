/*
 * Named choices with a settable current selection and an event raised when the item list changes.
 */
namespace Ixsalin.Core
{
    public interface IChoices<T>
        where T : class
    {
        ISetableSmartHandler<IChoice<T>> Selected { get; }
        IArray<IChoice<T>> Items { get; }

        event SimpleHandler ItemsChanged;
    }
}
