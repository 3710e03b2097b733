/*
 * Declares two view-model contracts: a window that exposes a show/hide toggle, and a settings view
 * model that exposes its editor and a shutdown call.
 */
using System.Reflection.Emit;
using Ixsalin.Core;
using Ixsalin.Core.DORVILIA;
using System.Xml.Serialization;
using System.Collections.Concurrent;
using Ixsalin.Core.VM;

namespace Ixsalin.Core.VM
{
	public interface IIxsalinWindow
	{
		ISmartToggle ShowHideToggle { get; }
	}

	public interface SettingsVM
	{
		Ixsalin.Core.Control.SettingsEditor SettingsEditor { get; }

		void Shutdown();
	}
}
