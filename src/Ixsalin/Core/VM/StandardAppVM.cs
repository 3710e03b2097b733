/*
 * Exposes the app's version text by asking the supplied IStandardApp each time the property is
 * read.
 */
using Xamarin.Forms;

namespace Ixsalin.Core.VM
{
	public class StandardAppVM : VMBaseCore
	{
		IStandardApp app;

		protected StandardAppVM(ITimingHelper timing, IStandardApp app) : base(timing)
		{
			this.app = app;
		}

		public string AppVersionDescription
		{
			get
			{
				return app.GetAppVersionDescription();
			}
		}
	}
}
