using System.Reflection;

namespace Ixsalin.Core
{
	/// <summary>
	/// A settable handler that always holds the default value: setting it does nothing, so the shared
	/// instance from SmartHandler.EmptySetable can be handed to anyone.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartSetableHandlerEmpty<T> : SmartHandler, ISetableSmartHandler<T>
	{
		public T Value
		{
			get { return default(T); }
			set { }
		}

		public void ClearValue()
		{
		}
	}
}
