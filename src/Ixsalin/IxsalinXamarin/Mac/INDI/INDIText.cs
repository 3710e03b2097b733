namespace Ixsalin.IxsalinXamarin.Mac.INDI
{
	public class INDIText
	{
		public string Name;
		public string Label;
		public string value;

		public INDIText(string name, string label, string val) {
			Label = label;
			Name = name;
			value = val;
		}
	}
}
