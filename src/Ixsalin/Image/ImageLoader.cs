/*
 * Loads saved images by index: a file getter turns the index into a path, and the shared mono or
 * colour obtainer reads that path.
 */
namespace Ixsalin.Image
{
	public class ImageLoader : IImageLoader
	{
		public ImageLoader(string dir, bool isSingleDir, bool isColour)
		{
			// isSingleDir reads one directory of .fit files; otherwise each subdirectory supplies
			// one image.
			if (isSingleDir)
			{
				this.fileGetter = new SavedDataFileGetterFile(dir);
			}
			else
			{
				this.fileGetter = new SavedDataFileGetterDirectory(dir);
			}

			if (isColour)
			{
				this.imageObtainer = ImageObtainer.Colour;
			}
			else
			{
				this.imageObtainer = ImageObtainer.Mono;
			}
		}

		public IImage GetImage(int i)
		{
			string file = this.fileGetter.GetFile(i);
			return this.imageObtainer.GetImage(file);
		}

		public int NmrImage
		{
			get
			{
				return this.fileGetter.NmrFile;
			}
		}

		private ISavedDataFileGetter fileGetter;
		private IImageObtainer imageObtainer;
	}
}
