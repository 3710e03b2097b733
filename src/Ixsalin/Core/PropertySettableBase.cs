/*
 * Lets a subclass copy same-named public properties from another object onto itself, then raise
 * Updated once.
 */
namespace Ixsalin.Core
{
	public class PropertySettableBase<T> : BaseSimpleUpdatable, IPropertySettable
	{
		public void SetFrom(T toSet)
		{
			PropertySetter.SetProperties(this, toSet);
			FireUpdated();
		}
		
		void IPropertySettable.SetFrom(object toSet)
		{
			PropertySetter.SetProperties(this, toSet);
			FireUpdated();
		}
	}
}
