using Xamarin.Forms;
using Xamarin.Forms.Xaml;

// Every XAML file of this library is compiled at build time.
[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

// The XAML of this library and of the program names these namespaces as "using:...;assembly=...";
// declaring them here lets the XAML of other assemblies find the controls.
[assembly: XmlnsDefinition("using:Ixsalin.IxsalinXamarin.Mac;assembly=Ixsalin.IxsalinXamarin.Mac", "Ixsalin.IxsalinXamarin.Mac")]
[assembly: XmlnsDefinition("using:Ixsalin.IxsalinXamarin.Mac.Controls;assembly=Ixsalin.IxsalinXamarin.Mac", "Ixsalin.IxsalinXamarin.Mac.Controls")]
[assembly: XmlnsDefinition("using:Ixsalin.IxsalinXamarin.Mac.Controls.Histogram;assembly=Ixsalin.IxsalinXamarin.Mac", "Ixsalin.IxsalinXamarin.Mac.Controls.Histogram")]
