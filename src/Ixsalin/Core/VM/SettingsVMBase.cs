/*
 * Wraps a settings object in a SettingsEditor for a view model built with no timing helper, and
 * shuts down in order: base, editor, then the subclass hook.
 */
using Ixsalin.Core.Control;

namespace Ixsalin.Core.VM
{
    public class SettingsVMBase : VMBaseCore
	{
        protected SettingsEditor settingsEditor;

        protected SettingsVMBase(object settings, bool autoGenerate = false) : base(null)
		{
			settingsEditor = new SettingsEditor(settings, autoGenerate);
        }

		/// <summary>
		/// Declared without override, so this hides the base Shutdown; a call through a VMBaseCore
		/// reference skips the editor and DoShutdown.
		/// </summary>
		public void Shutdown()
		{
			base.Shutdown();
			settingsEditor.Shutdown();
			DoShutdown();
		}

		/// <summary>
		/// Runs after the editor has shut down.
		/// </summary>
		protected virtual void DoShutdown()
		{
		}

        public SettingsEditor SettingsEditor
		{
			get
			{
				return settingsEditor;
			}
		}
	}
}
