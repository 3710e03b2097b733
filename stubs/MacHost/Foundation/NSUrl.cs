// Stand-in for Foundation.NSUrl (Xamarin.Mac, macOS only): a URL as the open panel returns it.
namespace Foundation
{
    public class NSUrl : NSObject
    {
        readonly string urlString;

        public NSUrl(string urlString)
        {
            this.urlString = urlString;
        }

        public override string ToString()
        {
            return urlString;
        }
    }
}
