/*
 * Static helpers for smart handlers: shared handlers fixed at true and false, per-type cached
 * handlers holding a default value, and helpers that subscribe one callback to Updated and move it
 * between handlers. The caches are plain dictionaries keyed by type and filled on first request.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Ixsalin.Core
{
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartHandler : BaseSimpleUpdatable, ISmartHandler
	{
		/// <summary>
		/// Shared instances: every user of AlwaysFalse or AlwaysTrue gets the same handler.
		/// </summary>
		private static ISmartHandler<bool> alwaysFalse = new SmartHandler<bool>(false);
		private static ISmartHandler<bool> alwaysTrue = new SmartHandler<bool>(true);

		public static ISmartHandler<bool> AlwaysFalse { get { return alwaysFalse; } }

		public static ISmartHandler<bool> AlwaysTrue { get { return alwaysTrue; } }

		private static Dictionary<Type, ISmartHandler> emptyHandlers = new Dictionary<Type, ISmartHandler>();

		private static Dictionary<Type, ISetableSmartHandler> emptySetableHandlers = new Dictionary<Type, ISetableSmartHandler>();

		/// <summary>
		/// Empty&lt;int&gt;() returns a handler holding 0, and later Empty&lt;int&gt;() calls
		/// return that same instance.
		/// </summary>
		public static ISmartHandler<T> Empty<T>()
		{
			ISmartHandler handler;
			if (emptyHandlers.TryGetValue(typeof(T), out handler))
			{
				var safeCast0 = handler as ISmartHandler<T>;
				if (safeCast0 != null)
				{
					return safeCast0;
				}
			}
			var createed = new SmartHandler<T>(default(T));
			emptyHandlers.Add(typeof(T), createed);
			return createed;
		}

		/// <summary>
		/// Same per-type caching as Empty, but of SmartSetableHandlerEmpty&lt;T&gt; instances.
		/// </summary>
		public static ISetableSmartHandler<T> EmptySetable<T>()
		{
			ISetableSmartHandler handler;
			if (emptySetableHandlers.TryGetValue(typeof(T), out handler))
			{
				var safeCast0 = handler as ISetableSmartHandler<T>;
				if (safeCast0 != null)
				{
					return safeCast0;
				}
			}
			var createed = new SmartSetableHandlerEmpty<T>();
			emptySetableHandlers.Add(typeof(T), createed);
			return createed;
		}

		public static void Attach<T>(ISmartHandler<T> host, SimpleHandler handler)
		{
			host.Updated += handler;
		}

		public static void Detach<T>(ISmartHandler<T> host, SimpleHandler handler)
		{
			host.Updated -= handler;
		}

		public static void Replace<T>(ISmartHandler<T> oldHost, ISmartHandler<T> newHost, SimpleHandler handler)
		{
			// Null hosts are skipped, so the same call works for a first attach or a final detach.
			if (oldHost != null)
			{
				Detach<T>(oldHost, handler);
			}
			if (newHost != null)
			{
				Attach<T>(newHost, handler);
			}
		}

		/// <summary>
		/// func picks the handler to subscribe to from each non-null host; it is not called for
		/// null hosts.
		/// </summary>
		public static void Replace<T, U>(U oldHost, U newHost, SimpleHandler handler, System.Func<U, ISmartHandler<T>> func)
		{
			if (oldHost != null)
			{
				Detach<T>(func.Invoke(oldHost), handler);
			}
			if (newHost != null)
			{
				Attach<T>(func.Invoke(newHost), handler);
			}
		}
	}
}
