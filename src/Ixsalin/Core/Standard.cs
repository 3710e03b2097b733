/*
 * Gathers app-wide helpers. They turn actions into always-true functions, copy statistics, and set
 * up a base app. The base app fixes its name and directories at construction, records performance
 * snapshots to one file per run, and shuts down its memory-mapped file factory. SwitchClass keeps
 * two values: one is edited while the other is read, and Switch swaps their roles.
 */
using System;
using System.IO;

namespace Ixsalin.Core
{
    //Start Standard Action=========================================
    public class StandardAction
    {

    }

    public static class SimpleFunction
    {
        /// <summary>
        /// The returned function runs action and then always returns true.
        /// </summary>
        static public Func<bool> CreateFromAction(Action action)
        {
            return () => 
            {
                action();
                return true;
            };
        }

        /// <summary>
        /// The argument t is ignored; only action runs, and the result is always true.
        /// </summary>
        static public Func<T, bool> CreateFromAction<T>(Action action)
        {
            return (t) =>
            {
                action();
                return true;
            };
        }
    }

    //Start Standard App=========================================
    public class StatsIO: IStats
    { 
        public StatsIO()
        {
            Count = 0;
            Min = 0;
            Max = 0;
            Mean = 0;
            Variance = 0;
            SD = 0;
        }

        public StatsIO(IStats stats)
        {
            SetFrom(stats);
        }

        /// <summary>
        /// Requires a non-null stats; each of the six values is copied by value.
        /// </summary>
        public void SetFrom(IStats stats)
        {
            Count = stats.Count;
            Min = stats.Min;
            Max = stats.Max;
            Mean = stats.Mean;
            Variance = stats.Variance;
            SD = stats.SD;
        }

        /// <summary>
        /// Prints the count, mean and SD, then [min,max], with two decimals each. Count 5, Mean
        /// 1.234, SD 0.5, Min 0, Max 2 gives "5 1.23 0.50 [0.00,2.00]" under an invariant-style
        /// culture.
        /// </summary>
        public override string ToString()
        {
            return $"{Count} {Mean:f2} {SD:f2} [{Min:f2},{Max:f2}]";
        }

        #region IStatistical implementation
        public int Count { get; set; }
        public double Min { get; set; }
        public double Max { get; set; }
        public double Mean { get; set; }
        public double Variance { get; set; }
        public double SD { get; set; }
        #endregion
    }

    public class StandardApp: BaseTimeListener, IStandardApp
    {
        IxsalinMemoryMappedFileFactory memoryMappedFileFactory;
        string performanceFile;

        protected StandardApp(string appName, IxsalinApplicationType applicationType, ITimingHelper timing, Company company=Company.Ixsalin) : base(timing)
        {
            // The static Tools settings are assigned first, so every Tools call later in this
            // constructor runs with them in place.
            Tools.Company = company;
            Tools.ApplicationType = applicationType;

            // Only the last path segment becomes AppName, so "dir/MyApp" gives "MyApp". The
            // directory lookups below still receive the full appName.
            AppName = Path.GetFileName(appName);
            Version = Tools.GetApplicationVersionDescription();
            DataDir = Tools.GetDataDir(appName);
            UserDir = Tools.GetUserDir(appName);
            SettingsDir = Path.Combine(DataDir, "Settings");
            PerformanceDir = Path.Combine(DataDir, "Performance");
            // The file name is taken once from DateTime.Now, so every save in this run overwrites
            // the same file.
            performanceFile = Path.Combine(PerformanceDir,$"{Tools.GetDateTimeStringForFile(DateTime.Now)}.txt");

            RecordPerformance = new SmartHandler<bool>(false);

            CrashReporter.Init(Tools.GetErrorDir(appName));

            memoryMappedFileFactory = new IxsalinMemoryMappedFileFactory(appName);

            AddListen(Performance.App, OnPerformanceUpdated);
        }

        /// <summary>
        /// The base shutdown runs before the memory-mapped file factory is shut down.
        /// </summary>
        protected override void DoShutdown()
        {
            base.DoShutdown();
            memoryMappedFileFactory.Shutdown();
        }

        /// <summary>
        /// Does nothing while RecordPerformance is false. Otherwise it ensures the directory exists
        /// on each update before saving the current snapshot.
        /// </summary>
        void OnPerformanceUpdated()
        {
            if(!RecordPerformance.Value)
            {
                return;
            }

            Tools.CreateDirectory(PerformanceDir, false);
            Performance.App.SaveCurrent(performanceFile);
        }

        protected void InitDebug()
        {
            DebugReporter.Init(Tools.GetDebugDir(AppName));
        }

        protected IIxsalinMemoryMappedFileFactory MemoryMappedFileFactory
        {
            get { return memoryMappedFileFactory; }
        }

        #region IStandardApp Implementation
        public string AppName { get; private set; }

        public string Version { get; private set; }

        public string DataDir { get; private set; }

        public string UserDir { get; private set; }

        public string SettingsDir { get; private set; }

        public string PerformanceDir { get; private set; }

        public ISetableSmartHandler<bool> RecordPerformance { get; private set; }
        #endregion
    }

    public static class IStandardAppExtender
    {
        public static string GetAppVersionDescription(this IStandardApp app)
        {
            // Produces the AppName passed through Tools.RemoveCamelCase, a space, "v" and the
            // version.
            return string.Format("{0} v{1}", Tools.RemoveCamelCase(app.AppName), app.Version);
        }
    }

    public class StandardAppWindows: StandardApp
    {
        protected StandardAppWindows(string appName, ITimingHelper timing, Company company = Company.Ixsalin) : base(appName, IxsalinApplicationType.Windows, timing, company)
        {
        }
    }

    #region switchclass
    /// <summary>
    /// Double buffer: while isFirst is false, Edit is one and Value is two; Switch swaps them. For
    /// example, SetEdit(5) writes one, then Switch makes Value return 5 and Edit return two.
    /// </summary>
    public class SwitchClass<T>
    {
        bool isFirst;
        T one;
        T two;

        public SwitchClass()
        {
        }

        public SwitchClass(T one, T two)
        {
            this.one = one;
            this.two = two;
        }

        /// <summary>
        /// Always writes to whichever slot Edit currently returns, never to the one Value returns.
        /// </summary>
        public void SetEdit(T value)
        {
            if (isFirst)
            {
                two = value;
            }
            else
            {
                one = value;
            }
        }

        /// <summary>
        /// Flips isFirst and returns the new Value, which is the slot that was being edited.
        /// </summary>
        public T Switch()
        {
            isFirst = !isFirst;
            return Value;
        }

        public T Edit
        { 
            get
            {
                if (!isFirst)
                {
                    return one;
                }

                return two;
            }
        }

        public T Value
        {
            get
            {
                if (!isFirst)
                {
                    return two;
                }

                return one;
            }
        }
    }
    #endregion
}
