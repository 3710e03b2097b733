/*
 * Lets callers write AVI files through one fixed object even when no real AVI writer is present.
 * AVICreator keeps a single AVICreatorHolder for the life of the process. Install swaps the
 * creator behind that holder, and a null argument falls back to the shared AVICreatorEmpty, whose
 * calls do nothing. Callers can keep the App reference, and a later Install still takes effect
 * through it.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	/// <summary>
	/// Provides an empty avi creator
	/// </summary>
	public class AVICreatorEmpty : IAVICreator
	{
		public ISmartHandler<bool> IsAvailable { get; private set; }

		public AVICreatorEmpty()
		{
			// Reports unavailable, so callers can tell the no-op writer from a real one.
			IsAvailable = new SmartHandler<bool>(false);
		}

		private static IAVICreator app = new AVICreatorEmpty();
		public static IAVICreator App
		{
			get { return app; }
		}

		public void Close()
		{
		}

		public void Open(string fileName, int width, int height, uint fps)
		{
		}

		public void SaveAVI(string fileName, uint fps)
		{
		}

		public void WriteFrame(byte[] img)
		{
		}
	}

	/// <summary>
	/// Holder for an IAVIFile
	/// </summary>
	public class AVICreatorHolder : IAVICreator
	{
		private IAVICreator creator;
		private SmartHandlerHolder<bool> isAvailable;
		public AVICreatorHolder()
		{
			isAvailable = new SmartHandlerHolder<bool>();
			// Starting from Clear makes the holder usable at once, backed by the no-op creator.
			Clear();
		}

		public void Clear()
		{
			Set(null);
		}

		public void Set(IAVICreator creator)
		{
			// Null resets to the shared no-op instance, so the forwarding methods below never need
			// a null check.
			if (creator == null)
			{
				this.creator = AVICreatorEmpty.App;
				isAvailable.Clear();
			}
			else
			{
				this.creator = creator;
				isAvailable.SetHandler(creator.IsAvailable);
			}
		}

		public void Open(string fileName, int width, int height, uint fps)
		{
			creator.Open(fileName, width, height, fps);
		}

		public void SaveAVI(string fileName, uint fps)
		{
			creator.SaveAVI(fileName, fps);
		}

		public void WriteFrame(byte[] img)
		{
			creator.WriteFrame(img);
		}

		public void Close()
		{
			creator.Close();
		}

		public ISmartHandler<bool> IsAvailable
		{
			get { return isAvailable; }
		}
	}

	/// <summary>
	/// Top level static class for serving up AVI creator
	/// </summary>
	public static class AVICreator
	{
		private static AVICreatorHolder creator;

		static AVICreator()
		{
			creator = new AVICreatorHolder();
		}

		public static void Install(IAVICreator toSet)
		{
			creator.Set(toSet);
		}

		public static IAVICreator App
		{
			get { return creator; }
		}
	}
}
