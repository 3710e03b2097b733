namespace Ixsalin.IxsalinXamarin.Mac.INDI
{
	public class INDINumber
	{
		public string Name;
		public string Label;
		public string format;
		public double min;
		public double max;
		public double step;
		public double value;

		public INDINumber(string name, string label, string frmt, double minimum, double maximum, double stepp, double val) {
			Label = label;
			Name = name;
			value = val;
			min = minimum;
			max = maximum;
			step = stepp;
			format = frmt;
		}
	}
}
