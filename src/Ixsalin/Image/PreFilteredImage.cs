/*
 * Pairs an image with an id; a new instance holds ID -1 and no image until Set replaces both
 * together.
 */
namespace Ixsalin.Image
{
    public class PreFilteredImage : IPreFilteredImage
    {
		public PreFilteredImage()
		{
            ID = -1;
            Image = null;
		}

        public void Set(int id, IImage image)
        {
            ID = id;
            Image = image;
        }

        public int ID
        {
            get;
            private set;
        }

        public IImage Image
        {
            get;
            private set;
        }
    }
}
