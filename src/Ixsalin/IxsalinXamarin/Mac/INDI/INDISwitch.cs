namespace Ixsalin.IxsalinXamarin.Mac.INDI
{
	public class INDISwitch
	{
		public string Name;
		public string Label;
		public bool value;

		public INDISwitch(string name, string label, bool val) {
			Label = label;
			Name = name;
			value = val;
		}
	}
}
