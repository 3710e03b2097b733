using Ixsalin.Core;


namespace Ixsalin.Image
{
	/// <summary>
	/// Base app that only exposes the Artemis API and DLL versions.
	/// </summary>
	public class StandardCameraApp : StandardApp
	{
		protected StandardCameraApp(string name, IxsalinApplicationType appType, ITimingHelper timing, IArtemisDLL artemisDLL = null)
			: base(name, appType, timing, Company.Ixsalin)
		{
			if (artemisDLL == null)
			{
				// A null DLL falls back to the direct Artemis binding.
				this.artemisDLL = ArtemisDLL.Direct;
			}
			else
			{
				this.artemisDLL = artemisDLL;
			}

			this.APIVersion = new SmartHandlerHolder<int>(this.artemisDLL.APIVersion);
			this.DLLVersion = new SmartHandlerHolder<int>(this.artemisDLL.DLLVersion);
		}

		public ISmartHandler<int> APIVersion
		{
			get;
			private set;
		}

		public ISmartHandler<int> DLLVersion
		{
			get;
			private set;
		}

		private IArtemisDLL artemisDLL;
	}
}
