using System;
using System.Linq;
using System.Reflection;

namespace Ixsalin.Core
{
	/// <summary>
	/// True while the source handler's value passes the function (or is one of the allowed values).
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartBoolHandler<T> : BaseSimpleUpdatable, ISmartHandler<bool>
	{
		private readonly ISmartHandler<T> handler;
		private readonly Func<T, bool> boolFunction;
		private bool value;

		public SmartBoolHandler(ISmartHandler<T> handler, Func<T, bool> boolFunction)
		{
			this.handler = handler;
			this.boolFunction = boolFunction;
			AddListen(handler, Update, true);
		}

		public SmartBoolHandler(ISmartHandler<T> handler, params T[] allowedValues)
			: this(handler, t => allowedValues.Contains(t))
		{
		}

		private void Update()
		{
			UpdateStruct(ref value, boolFunction(handler.Value));
		}

		public bool Value { get { return value; } }
	}

	/// <summary>
	/// True while the array passes the function; checked again on every update of the array.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartBoolArrayHandler<T> : BaseSimpleUpdatable, ISmartHandler<bool>
	{
		private readonly IArray<T> array;
		private readonly Func<IArray<T>, bool> boolFunction;
		private bool value;

		public SmartBoolArrayHandler(IArray<T> array, Func<IArray<T>, bool> boolFunction)
		{
			this.array = array;
			this.boolFunction = boolFunction;
			AddListen(array, Update, true);
		}

		private void Update()
		{
			UpdateStruct(ref value, boolFunction(array));
		}

		public bool Value { get { return value; } }
	}
}
