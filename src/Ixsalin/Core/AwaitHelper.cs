/*
 * Starts a delegate on Task.Factory.StartNew and returns that task; if starting it throws, the
 * error goes to CrashReporter and null is returned instead.
 */
using System;
using System.Threading.Tasks;

namespace Ixsalin.Core
{
	public class AwaitHelper
	{
		public static Task<T> Perform<T>(Func<T> function)
		{
			try
			{
				// Failures inside the function are logged and turned into default(T), so awaiting
				// this task yields null or zero rather than an exception.
				var result = Task.Factory.StartNew<T>(() =>
				{
					try
					{
						return function();
					}
					catch (Exception exc)
					{
						CrashReporter.WriteException("AwaitHelper", exc);
						return default(T);
					}
				});
				return result;
			}
			catch (Exception exc)
			{
				CrashReporter.WriteException("AwaitHelper", exc);
			}
			return null;
		}

		public static Task<T> Perform<T, U>(Func<U, T> function, U param)
		{
			try
			{
				// Here the function's exceptions are not caught, so they fault the task and
				// rethrow when it is awaited.
				return Task.Factory.StartNew<T>(() =>
				{
					return function(param);
				});
			}
			catch (Exception exc)
			{
				CrashReporter.WriteException("AwaitHelper U", exc);
			}
			return null;
		}

		public static Task<T> Perform<T,U,V>(Func<U, V, T> function, U u, V v)
		{
			try
			{
				return Task.Factory.StartNew<T>(() =>
				{
					return function(u, v);
				});
			}
			catch (Exception exc )
			{
				CrashReporter.WriteException("AwaitHelper UV", exc);
			}
			return null;
		}
	}
}
