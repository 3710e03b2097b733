using System.Collections.Generic;

namespace Ixsalin.IxsalinXamarin.Mac.INDI
{
	public class INDISwitchVector
	{
		public string Device;
		public string Name;
		public string Label;
		public string Group;
		public string Permission;
		public string Rule;
		public List<INDISwitch> Switches;

		public INDISwitchVector(string device,string name, string label, string group, string permission, string rule, List<INDISwitch> v) {
            Device = device;
			Name = name;
			Label = label;
			Group = group;
			Permission = permission;
			Rule = rule;
			Switches = v;
		}

		public void Update(INDISwitchVector v) {
            Device = v.Device;
			Name = v.Name;
			Label = v.Label;
			Group = v.Group;
			Permission = v.Permission;
			Rule = v.Rule;
			Switches = v.Switches;
		}

		public bool TryGetBool(string name,out bool value) {
			foreach(var t in Switches) {
				if(t.Name == name) {
					value = t.value;
					return true;
				}
			}

			value = false;
			return false;
		}
	}
}
