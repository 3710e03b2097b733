using Xamarin.Forms;

namespace Dusk.DuskXamarin.Mac
{
    /// <summary>
    /// The Forms application; its resources hold the colours and styles the pages name.
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
        }
    }
}
