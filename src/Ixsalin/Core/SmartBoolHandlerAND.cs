using System.Reflection;

namespace Ixsalin.Core
{
	/// <summary>
	/// True while both handlers are true.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartBoolHandlerAND : BaseSimpleUpdatable, ISmartHandler<bool>
	{
		private readonly ISmartHandler<bool> one;
		private readonly ISmartHandler<bool> two;
		private bool value;

		public SmartBoolHandlerAND(ISmartHandler<bool> one, ISmartHandler<bool> two)
		{
			this.one = one;
			this.two = two;
			AddListen(one, Update);
			AddListen(two, Update, true);
		}

		private void Update()
		{
			UpdateStruct(ref value, one.Value && two.Value);
		}

		public bool Value { get { return value; } }
	}
}
