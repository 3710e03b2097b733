using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Ixsalin.Core
{
	/// <summary>
	/// Times named sections of the program: each section keeps the count, mean, spread and range of
	/// its run times in milliseconds. App is the one the whole program shares.
	/// </summary>
	public class Performance : BaseSimpleUpdatable, IPerformance
	{
		public static IPerformance App { get; } = new Performance();

		private readonly Dictionary<Enum, Section> sections = new Dictionary<Enum, Section>();
		private readonly object padlock = new object();

		private Section Get(Enum e)
		{
			lock (padlock)
			{
				Section section;
				if (!sections.TryGetValue(e, out section))
				{
					section = new Section(e.ToString());
					sections.Add(e, section);
				}
				return section;
			}
		}

		public void AddSections<T>() where T : struct, IConvertible
		{
			foreach (Enum e in Enum.GetValues(typeof(T)))
			{
				Get(e);
			}
		}

		public IPerformanceSection Find(Enum e)
		{
			return Get(e);
		}

		public void Start(Enum e)
		{
			Get(e).Start();
		}

		public void Stop(Enum e)
		{
			Get(e).Stop();
		}

		public void TimeAction(Enum e, Action action)
		{
			TimeFunction(e, () => { action(); return true; });
		}

		public void TimeAction<P1>(Enum e, Action<P1> action, P1 p1)
		{
			TimeAction(e, () => action(p1));
		}

		public void TimeAction<P1, P2>(Enum e, Action<P1, P2> action, P1 p1, P2 p2)
		{
			TimeAction(e, () => action(p1, p2));
		}

		public void TimeAction<P1, P2, P3>(Enum e, Action<P1, P2, P3> action, P1 p1, P2 p2, P3 p3)
		{
			TimeAction(e, () => action(p1, p2, p3));
		}

		public T TimeFunction<T>(Enum e, Func<T> func)
		{
			var watch = Stopwatch.StartNew();
			try
			{
				return func();
			}
			finally
			{
				Get(e).Add(watch.Elapsed.TotalMilliseconds);
			}
		}

		public T TimeFunction<T, P1>(Enum e, Func<P1, T> func, P1 p1)
		{
			return TimeFunction(e, () => func(p1));
		}

		public T TimeFunction<T, P1, P2>(Enum e, Func<P1, P2, T> func, P1 p1, P2 p2)
		{
			return TimeFunction(e, () => func(p1, p2));
		}

		public T TimeFunction<T, P1, P2, P3>(Enum e, Func<P1, P2, P3, T> func, P1 p1, P2 p2, P3 p3)
		{
			return TimeFunction(e, () => func(p1, p2, p3));
		}

		public void Reset()
		{
			lock (padlock)
			{
				sections.Clear();
			}
			FireUpdated();
		}

		public void PrintAll()
		{
			foreach (IPerformanceSection section in this)
			{
				Console.WriteLine("{0}: {1}", section.Name, section.Stats);
			}
		}

		public void SaveCurrent(string path)
		{
			File.WriteAllLines(path, this.Select(s => string.Format("{0}\t{1}", s.Name, s.Stats)));
		}

		public IEnumerator<IPerformanceSection> GetEnumerator()
		{
			lock (padlock)
			{
				return sections.Values.Cast<IPerformanceSection>().ToList().GetEnumerator();
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		private class Section : IPerformanceSection
		{
			private readonly Stopwatch watch = new Stopwatch();
			private readonly StatsIO stats = new StatsIO();
			private double sum;
			private double sumSquares;

			public Section(string name)
			{
				Name = name;
			}

			public string Name { get; private set; }

			public IStats Stats { get { lock (stats) { return new StatsIO(stats); } } }

			public double LastRunTime { get; private set; }

			public void Start()
			{
				watch.Restart();
			}

			public void Stop()
			{
				watch.Stop();
				Add(watch.Elapsed.TotalMilliseconds);
			}

			public void Add(double ms)
			{
				lock (stats)
				{
					LastRunTime = ms;
					stats.Min = stats.Count == 0 ? ms : Math.Min(stats.Min, ms);
					stats.Max = stats.Count == 0 ? ms : Math.Max(stats.Max, ms);
					stats.Count++;
					sum += ms;
					sumSquares += ms * ms;
					stats.Mean = sum / stats.Count;
					stats.Variance = Math.Max(0.0, sumSquares / stats.Count - stats.Mean * stats.Mean);
					stats.SD = Math.Sqrt(stats.Variance);
				}
			}
		}
	}
}
