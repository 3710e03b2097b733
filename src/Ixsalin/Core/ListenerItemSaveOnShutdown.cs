/*
 * Loads an object from a file when constructed with loadNow and writes it back on Shutdown. Each
 * constructor sets exactly one of host or saveable, which picks XML serialization by runtime type
 * or the object's own Load and Save.
 */
namespace Ixsalin.Core
{
	public class ListenerItemSaveOnShutdown : IListenerItem
	{
		private object host;
		private ISaveable saveable;
		private string saveFile;

		public ListenerItemSaveOnShutdown(object host, string saveFile, bool loadNow = true)
		{
			this.host = host;
			this.saveable = null;
			this.saveFile = saveFile;

			if (loadNow)
				XMLHelper.ReadFromXML(host.GetType(), saveFile, host.GetType().Name, host);
		}

		public ListenerItemSaveOnShutdown(ISaveable saveable, string saveFile, bool loadNow = true)
		{
			this.host = null;
			this.saveable = saveable;
			this.saveFile = saveFile;

			if (loadNow)
				saveable.Load(saveFile);
		}

		public void Shutdown()
		{
			if (host != null)
				XMLHelper.SaveToXML(host.GetType(), saveFile, host.GetType().Name, host, false);
			else if (saveable != null)
				saveable.Save(saveFile);
		}
	}
}
