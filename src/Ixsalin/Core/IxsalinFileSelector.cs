using System;

namespace Ixsalin.Core
{
	/// <summary>
	/// Static class that wraps the App file selector.
	/// </summary>
	public static class IxsalinFileSelector
	{
		/// <summary>
		/// Defaults to the empty selector, so App is never null before Set is called.
		/// </summary>
		private static IIxsalinFileSelector app = IxsalinFileSelectorEmpty.App;

		/// <summary>
		/// Gets the app selection.
		/// </summary>
		public static IIxsalinFileSelector App
		{
			get { return app; }
		}

		/// <summary>
		/// Sets the selector available.
		/// </summary>
		public static void Set(IIxsalinFileSelector selector)
		{
			// Passing null restores the empty selector.
			app = (selector == null) ? IxsalinFileSelectorEmpty.App : selector;
		}
	}

	public class IxsalinFileSelectorEmpty : IIxsalinFileSelector
	{
		private static IIxsalinFileSelector app = new IxsalinFileSelectorEmpty();

		public static IIxsalinFileSelector App
		{
			get { return app; }
		}

		/// <summary>
		/// The directory and file edit actions throw until a real selector has been installed
		/// through IxsalinFileSelector.Set.
		/// </summary>
		public void SelectDirectory(IIxsalinDirectory directory)
		{
			throw new NotImplementedException("Need to install file editor");
		}

		public void SelectFile(IIxsalinFile file)
		{
			throw new NotImplementedException("Need to install file editor");
		}

		/// <summary>
		/// Returns false, meaning nothing was selected.
		/// </summary>
		public bool SelectFile(ISetableSmartHandler<string> file, string initDir, string fileName, string filter, int filterIndex)
		{
			return false;
		}

		public bool SelectSaveFile(IIxsalinFile file)
		{
			return false;
		}
	}
}
