/*
 * Holds one named, labelled binary payload together with its format string and a separately given
 * size.
 */
namespace Ixsalin.IxsalinXamarin.Mac.INDI{
	public class INDIBlob{
		
		public string format;
		public string Name;
		public string Label;
		public byte[] value;

		public int size;

	 	public INDIBlob(string name, string label, string frmt, byte[] val, int length){
			Label = label;
			Name = name;
			value = val;
			size = length;
			format = frmt;
		}
	}
}
