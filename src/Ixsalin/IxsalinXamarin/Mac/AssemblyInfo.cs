using Xamarin.Forms.Xaml;

// Every XAML file of this library is compiled at build time.
[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
