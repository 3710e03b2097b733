using Xamarin.Forms;

namespace Dusk.DuskXamarin.Mac.Views
{
	/// <summary>
	/// Shows its content under a title; the control template sets the layout.
	/// </summary>
	public class TitleContentPresenter : ContentView
	{
		public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(TitleContentPresenter), string.Empty);

		public string Title
		{
			get { return (string)GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}
	}
}
