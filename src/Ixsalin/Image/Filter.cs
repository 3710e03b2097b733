/*
 * Holds one filter slot's fixed number with an editable name and focus, printed as
 * number|name|focus, e.g. 2|Red|1500.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class Filter : IFilter
	{
		public Filter (int number, string name, string focus)
		{
			Number = number;
			Name = name;
			Focus = focus;
		}

		public int Number { get; private set; }

		public string Name { get; set; }

		public string Focus { get; set; }

		public override string ToString ()
		{
			return $"{Number}|{Name}|{Focus}";
		}
	}
}
