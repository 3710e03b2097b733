using System;
using System.Reflection;

namespace Ixsalin.Core
{
	/// <summary>
	/// Two buffers for data made on one thread and used on others: the producer fills the edit
	/// buffer, Commit swaps it with the latest one, and Fire raises Updated with the latest once per Commit.
	/// PerformOnLatest runs under the lock, so the latest buffer is not swapped while it is used.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class ThreadSafeSmartFireAndForget<IT, T> : BaseSimpleUpdatable<IT>, ISmartFireAndForget<IT> where T : IT
	{
		private readonly object padlock = new object();
		private T edit;
		private T latest;
		private bool committed;

		public ThreadSafeSmartFireAndForget(T edit, T latest)
		{
			this.edit = edit;
			this.latest = latest;
		}

		public T GetEdit()
		{
			return edit;
		}

		public void Commit()
		{
			lock (padlock)
			{
				T swap = latest;
				latest = edit;
				edit = swap;
				committed = true;
			}
		}

		public void Fire()
		{
			// Only a buffer committed since the last Fire is raised.
			lock (padlock)
			{
				if (!committed)
				{
					return;
				}
				committed = false;
			}
			PerformOnLatest(t => FireUpdated(t));
		}

		public void PerformOnLatest(Action<IT> action)
		{
			lock (padlock)
			{
				action(latest);
			}
		}

		public Ret PerformOnLatest<Ret>(Func<IT, Ret> func)
		{
			lock (padlock)
			{
				return func(latest);
			}
		}

		public Ret PerformOnLatest<P1, Ret>(Func<IT, P1, Ret> func, P1 p1)
		{
			return PerformOnLatest(t => func(t, p1));
		}

		public Ret PerformOnLatest<P1, P2, Ret>(Func<IT, P1, P2, Ret> func, P1 p1, P2 p2)
		{
			return PerformOnLatest(t => func(t, p1, p2));
		}
	}

	/// <summary>
	/// Shows one part of another fire-and-forget's data, converted from it.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartFireAndForgetConverter<T, U> : ISmartFireAndForget<T>
	{
		private readonly ISmartFireAndForget<U> source;
		private readonly Func<U, T> convert;

		public SmartFireAndForgetConverter(ISmartFireAndForget<U> source, Func<U, T> convert)
		{
			this.source = source;
			this.convert = convert;
			source.Updated += u => Tools.FireHandler(Updated, convert(u));
		}

		public event SimpleHandler<T> Updated;

		public void PerformOnLatest(Action<T> action)
		{
			source.PerformOnLatest(u => action(convert(u)));
		}

		public Ret PerformOnLatest<Ret>(Func<T, Ret> func)
		{
			return source.PerformOnLatest(u => func(convert(u)));
		}

		public Ret PerformOnLatest<P1, Ret>(Func<T, P1, Ret> func, P1 p1)
		{
			return source.PerformOnLatest(u => func(convert(u), p1));
		}

		public Ret PerformOnLatest<P1, P2, Ret>(Func<T, P1, P2, Ret> func, P1 p1, P2 p2)
		{
			return source.PerformOnLatest(u => func(convert(u), p1, p2));
		}
	}

	/// <summary>
	/// A slot for a swappable fire-and-forget: Updated and the latest data follow whatever is set;
	/// with nothing set the latest data is the default value.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartFireAndForgetHolder<T> : ISmartFireAndForget<T>
	{
		private ISmartFireAndForget<T> source;

		public void Set(ISmartFireAndForget<T> value)
		{
			if (source != null)
			{
				source.Updated -= OnUpdated;
			}
			source = value;
			if (source != null)
			{
				source.Updated += OnUpdated;
			}
		}

		public void Clear()
		{
			Set(null);
		}

		private void OnUpdated(T t)
		{
			Tools.FireHandler(Updated, t);
		}

		public event SimpleHandler<T> Updated;

		public void PerformOnLatest(Action<T> action)
		{
			var current = source;
			if (current == null)
			{
				action(default(T));
				return;
			}
			current.PerformOnLatest(action);
		}

		public Ret PerformOnLatest<Ret>(Func<T, Ret> func)
		{
			var current = source;
			return current == null ? func(default(T)) : current.PerformOnLatest(func);
		}

		public Ret PerformOnLatest<P1, Ret>(Func<T, P1, Ret> func, P1 p1)
		{
			return PerformOnLatest(t => func(t, p1));
		}

		public Ret PerformOnLatest<P1, P2, Ret>(Func<T, P1, P2, Ret> func, P1 p1, P2 p2)
		{
			return PerformOnLatest(t => func(t, p1, p2));
		}
	}
}
