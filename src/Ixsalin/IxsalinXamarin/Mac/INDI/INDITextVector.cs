using System.Collections.Generic;

namespace Ixsalin.IxsalinXamarin.Mac.INDI
{
	public class INDITextVector
	{
        public string Device;
		public string Name;
		public string Label;
		public string Group;
		public string Permission;
		public string Rule;
        public List<INDIText> Text;

        public INDITextVector(string device, string name, string label, string group, string permission, string rule, List<INDIText> v) {
            Device = device;
			Name = name;
			Label = label;
			Group = group;
			Permission = permission;
			Rule = rule;
			Text = v;
		}

		public void Update(INDITextVector v) {
            Device = v.Device;
			Name = v.Name;
			Label = v.Label;
			Group = v.Group;
			Permission = v.Permission;
			Rule = v.Rule;
			Text = v.Text;
		}

        public bool TryGetInt(string name,out int value)
        {
            foreach (var t in Text)
            {
                if (t.Name == name)
                {
                    return int.TryParse(t.value, out value);
                }
            }

            value = 0;
            return false;
        }

        public bool TryGetString(string name,out string value)
        {
            foreach (var t in Text)
            {
                if (t.Name == name)
                {
                    value = t.value;
                    return true;
                }
            }

            value = string.Empty;
            return false;
        }
	}
}
