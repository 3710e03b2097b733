using System;

namespace Ixsalin.Core
{
	/// <summary>
	/// Shows a settable handler of a particular enum as a settable handler of Enum, so that one
	/// kind of editor row serves every enum.
	/// </summary>
	public class SmartHandlerHelper
	{
		public ISetableSmartHandler<Enum> CreateSmartEnumHandler<T>(object handler) where T : struct
		{
			return new EnumHandler<T>((ISetableSmartHandler<T>)handler);
		}

		private class EnumHandler<T> : SmartHandler, ISetableSmartHandler<Enum> where T : struct
		{
			private readonly ISetableSmartHandler<T> handler;

			public EnumHandler(ISetableSmartHandler<T> handler)
			{
				this.handler = handler;
				handler.Updated += FireUpdated;
			}

			public Enum Value
			{
				get { return (Enum)(object)handler.Value; }
				set { handler.Value = (T)(object)value; }
			}

			public void ClearValue()
			{
				handler.ClearValue();
			}
		}
	}
}
