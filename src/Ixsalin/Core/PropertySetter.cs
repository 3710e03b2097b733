/*
 * Copies public property values from one object to another by matching names through reflection.
 * It recurses into read-only host properties that themselves implement IPropertySettable.
 */
using System.Reflection;
using System.Linq;

namespace Ixsalin.Core
{
	public class PropertySetter
	{
		public static void SetProperties(object host, object toSet)
		{
			var hostProperties = host.GetType().GetProperties();
			var theseProperties = toSet.GetType().GetProperties();

			foreach (var toSetProperty in theseProperties)
			{
				// Source properties with no matching host name are skipped; if several host
				// properties share a name, the first is used.
				PropertyInfo property = hostProperties.FirstOrDefault(p => p.Name == toSetProperty.Name);
				if (property == null || property.MemberType != toSetProperty.MemberType) continue;

				if (property.CanWrite)
					property.SetValue(host, toSetProperty.GetValue(toSet, null), null);
				else
				{
					IPropertySettable setable = property.GetValue(host, null) as IPropertySettable;

					if (setable != null)
						setable.SetFrom(toSetProperty.GetValue(toSet, null));
				}
			}
		}
	}
}
