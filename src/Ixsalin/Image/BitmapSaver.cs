/*
 * Static entry point for writing mono and colour images, to a file path or a stream, that hands
 * every call unchanged to one shared performer object. The performer starts as
 * BitmapSaverPerformerEmpty.App and can be swapped at any time with SetPerformer. Each Save call
 * uses whichever performer is set at that moment and passes its bool result straight back.
 */
using System.IO;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	/// <summary>
	/// See <see cref="ImageSaveType"/>
	/// </summary>
	public static class BitmapSaver
	{
		/// <summary>
		/// Sets the performer responsible for generating the images.
		/// </summary>
		public static void SetPerformer(IBitmapSaverPerformer toSet)
		{
			// Passing null restores the default performer, so the field never holds null and the
			// Save methods need no null check.
			if (toSet == null)
			{
				performer = BitmapSaverPerformerEmpty.App;
			}
			else
			{
				performer = toSet;
			}
		}

		public static bool SaveMono(string path, ImageSaveType type, bool is8Bit, IMonoImage image, IIxsalinMemoryMappedFile buffer)
		{
			return performer.SaveMono(path, type, is8Bit, image, buffer);
		}

		public static bool SaveColour(string path, ImageSaveType type, bool is8Bit, IColourImage image, IIxsalinMemoryMappedFile buffer)
		{
			return performer.SaveColour(path, type, is8Bit, image, buffer);
		}

		public static bool SaveMono(Stream outStream, ImageSaveType type, bool is8Bit, IMonoImage image, IIxsalinMemoryMappedFile buffer)
		{
			return performer.SaveMono(outStream, type, is8Bit, image, buffer);
		}

		public static bool SaveColour(Stream outStream, ImageSaveType type, bool is8Bit, IColourImage image, IIxsalinMemoryMappedFile buffer)
		{
			return performer.SaveColour(outStream, type, is8Bit, image, buffer);
		}

		#region privs

		private static IBitmapSaverPerformer performer = BitmapSaverPerformerEmpty.App;

		#endregion
	}
}
