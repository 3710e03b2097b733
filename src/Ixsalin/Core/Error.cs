/*
 * Immutable error record of a title and a description, both fixed by the constructor.
 */
namespace Ixsalin.Core
{
    public class Error : IError
    {
        public Error(string title, string description)
        {
            this.Title = title;
            this.Description = description;
        }
        public string Title { get; private set; }
        public string Description { get; private set; }
    }
}
