using System.Collections.Generic;

namespace Ixsalin.IxsalinXamarin.Mac.INDI
{
	public class INDINumberVector
	{
        public string Device;
		public string Name;
		public string Label;
		public string Group;
		public string Permission;
		public string Rule;
		public List<INDINumber> Numbers;

		public INDINumberVector(string device,string name, string label, string group, string permission, string rule, List<INDINumber> v) {
            Device = device;
			Name = name;
			Label = label;
			Group = group;
			Permission = permission;
			Rule = rule;
			Numbers = v;
		}

		public void Update(INDINumberVector v) {
            Device = v.Device;
			Name = v.Name;
			Label = v.Label;
			Group = v.Group;
			Permission = v.Permission;
			Rule = v.Rule;
			Numbers = v.Numbers;
		}

		public bool TryGetDouble(string name,out double value) {

			foreach (var n in Numbers) {
				if (n.Name == name) {
					value = n.value;
					return true;
				}
			}

			value = 0;
			return false;
		}

        public bool TryGetNumber(string name, out INDINumber value)
        {

            foreach (var n in Numbers)
            {
                if (n.Name == name)
                {
                    value = n;
                    return true;
                }
            }

            value = null;
            return false;
        }
    }
}
