/*
 * Double buffer: GetEditArray returns the array being filled, Switch flips to the other array, and
 * arrays are reallocated only when the pixel count changes.
 */
namespace Ixsalin.Image
{
	public class ResultArrayManager<T> : IResultArrayManager<T>
	{
		public ResultArrayManager()
		{
			this.isFirst = true;
		}

		public T[] GetEditArray(int nPixel)
		{
			if (this.isFirst)
			{
				if (this.two == null)
				{
					this.two = new T[nPixel];
				}
				else
				{
					if (this.two.Length != nPixel)
					{
						this.two = new T[nPixel];
					}
				}

				return this.two;
			}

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
			// Example: while isFirst is true, edits go to two; Switch then sets isFirst to false
			// and returns two, the array just filled, and the next edit goes to one.
			this.isFirst = !this.isFirst;
			if (this.isFirst)
			{
				return this.one;
			}

			return this.two;
		}

		private bool isFirst;

		private T[] one;
		private T[] two;
	}
}
