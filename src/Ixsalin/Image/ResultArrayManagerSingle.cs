/*
 * Single-buffer variant: GetEditArray and Switch share one array, reallocated on a pixel count
 * change; Switch returns null before any edit.
 */
namespace Ixsalin.Image
{
	public class ResultArrayManagerSingle<T> : IResultArrayManager<T>
	{
		public ResultArrayManagerSingle()
		{
		}

		public T[] GetEditArray(int nPixel)
		{
			if (this.one == null)
			{
				this.one = new T[nPixel];
			}
			else
			{
				if (this.one.Length != nPixel)
				{
					this.one = new T[nPixel];
				}
			}

			return this.one;
		}

		public T[] Switch()
		{
			return this.one;
		}

		private T[] one;
	}
}
