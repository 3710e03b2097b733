using System.Collections.Generic;

namespace Ixsalin.IxsalinXamarin.Mac.INDI
{
    public class INDIBlobVector
    {
        public string Device;
        public string Name;
        public string Label;
        public string Group;
        public string Permission;
        public string Rule;
        public List<INDIBlob> Blobs;

        public INDIBlobVector(string device, string name, string label, string group, string permission, string rule, List<INDIBlob> v)
        {
            Device = device;
            Name = name;
            Label = label;
            Group = group;
            Permission = permission;
            Rule = rule;
            Blobs = v;
        }

        public void Update(INDIBlobVector v)
        {
            Device = v.Device;
            Name = v.Name;
            Label = v.Label;
            Group = v.Group;
            Permission = v.Permission;
            Rule = v.Rule;
            Blobs = v.Blobs;
        }
    }
}
