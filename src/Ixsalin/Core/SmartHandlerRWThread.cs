using System.Reflection;

namespace Ixsalin.Core
{
	/// <summary>
	/// A smart handler written by one worker thread and read by others: reads and writes of the
	/// value are locked, and Updated is raised on the writing thread.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartHandlerRWThread<T> : ThreadSafeSmartHandler<T>
	{
		public SmartHandlerRWThread(T value) : base(null, value)
		{
		}
	}
}
