/*
 * Keeps one XML-stored settings object of type T per SettingsMode. The manager's own details live
 * in Configs/Details.txt under the data folder, and each mode's settings live in
 * Configs/<mode>/Settings.txt. Construction reads the details and then the current mode's file.
 * Changing Mode loads that mode's file, SetCurrent replaces the settings and writes them, and
 * shutdown writes both files.
 */
using System.IO;
using System.Reflection;

namespace Ixsalin.Core
{
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SettingsManager<T> : SettingsBase<ISettingsManagerDetails>, ISettingsManager<T>
	{
		private const string XnSettingsManager = "SettingsManager";
		private const string XnSettings = "Settings";

		private string configFolder;

		private string configFile;

		private ISettingsFactory<T> factory;

		private SettingsMode mode;

		private T current;

		public SettingsManager(string dataDir, ISettingsFactory<T> factory)
		{
			this.factory = factory;
			configFolder = Path.Combine(dataDir, "Configs");
			configFile = Path.Combine(configFolder, "Details.txt");

			// Default mode before the details file is read.
			mode = SettingsMode.Finder;

			Load();
		}

		protected override void DoShutdown()
		{
			Save(true);
		}

		private void Load()
		{
			XMLHelper.ReadFromXML(typeof(ISettingsManagerDetails), configFile, XnSettingsManager, this);
			LoadConfig();
		}

		private bool LoadConfig()
		{
			var path = GetConfigPath(mode);
			var def = factory.CreateDefault();
			// Reading into a fresh default means a failed read is discarded; the mode's preset is
			// then used and saved so the file exists next time.
			if (XMLHelper.ReadFromXML(typeof(T), path, XnSettings, def))
			{
				current = def;
				return true;
			}
			current = factory.CreatePreset(mode);
			SaveConfig();
			return false;
		}

		private void Save(bool saveCurrent)
		{
			XMLHelper.SaveToXML(typeof(ISettingsManagerDetails), configFile, XnSettingsManager, this);
			if (saveCurrent)
			{
				SaveConfig();
			}
		}

		private void SaveConfig()
		{
			var path = GetConfigPath(mode);
			XMLHelper.SaveToXML(typeof(T), path, XnSettings, current);
		}

		public void SetCurrent(T value)
		{
			current = value;
			SaveConfig();
		}
		#region Properties

		private void SetMode(SettingsMode value)
		{
			if (mode == value)
			{
				return;
			}
			// The previous mode's settings are not written here; only SetCurrent and shutdown save
			// them.
			mode = value;
			LoadConfig();
			FireUpdated();
		}

		private string GetConfigPath(SettingsMode mode)
		{
			// For example SettingsMode.Finder maps to Configs/Finder/Settings.txt.
			return Path.Combine(configFolder, mode.ToString(), string.Format("Settings.txt"));
		}

		public SettingsMode Mode
		{
			get { return mode; }
			set { SetMode(value); }
		}

		public T Current
		{
			get { return current; }
		}

		#endregion Properties
	}
}
