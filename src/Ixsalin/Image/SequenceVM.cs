/*
 * Splits a sequence's settings across three SettingsEditor instances, each built from a small
 * nested class that exposes a subset of the sequence's handlers. A local canEdit flag follows the
 * inverse of the sequencer's IsRunning. Each exposed property is tied to that flag through
 * SetEnabledFunction by name, so every listed setting is locked while a run is in progress.
 */
using System;
using Ixsalin.Core;
using Ixsalin.Core.Control;

namespace Ixsalin.Image
{
	public class SequenceVM : VMBaseCore
	{
		public SequenceVM(ISequence sequence, ISequencer2 sequencer)
		{
			Settings1Class sc1 = new Settings1Class(sequence);
			Settings2Class sc2 = new Settings2Class(sequence);
			Settings3Class sc3 = new Settings3Class(sequence);

			Settings1 = new SettingsEditor(sc1, true);	
			Settings2 = new SettingsEditor(sc2, true);
			Settings3 = new SettingsEditor(sc3, true);

			// Local rather than a field; the listener lambda captures it, and the editors receive
			// it, so all three refer to the same flag.
			SmartHandler<bool> canEdit = new SmartHandler<bool>(true);

			AddListen(sequencer.Progress.IsRunning, (bool b) =>
			{
				canEdit.Value = !b;
			});

			// Property names are taken from lambda expressions rather than string literals, so
			// renaming a nested-class property keeps this link compiling and matching.
			Settings1.SetEnabledFunction(Tools.GetPropertyName<ISetableSmartHandler<string>>(() => sc1.SeqName), canEdit);
			Settings1.SetEnabledFunction(Tools.GetPropertyName<IIxsalinDirectory>(() => sc1.SaveDir), canEdit);
			Settings1.SetEnabledFunction(Tools.GetPropertyName<ISetableSmartHandler<string>>(() => sc1.DefFileName), canEdit);

			Settings2.SetEnabledFunction(Tools.GetPropertyName<ISmartRangeInt>(() => sc2.NmrRepeats), canEdit);
			Settings2.SetEnabledFunction(Tools.GetPropertyName<ISetableSmartHandler<SequenceType>>(() => sc2.SeqType), canEdit);
			Settings2.SetEnabledFunction(Tools.GetPropertyName<ISetableSmartHandler<SequenceExposureMode>>(() => sc2.ExpMode), canEdit);

			Settings3.SetEnabledFunction(Tools.GetPropertyName<ISmartRangeTimeSpan>(() => sc3.DlyBeforeStart), canEdit);
			Settings3.SetEnabledFunction(Tools.GetPropertyName<ISmartRangeTimeSpan>(() => sc3.DlyBetweenExp), canEdit);
		}

		public SettingsEditor Settings1 {get; private set; }
		public SettingsEditor Settings2 {get; private set; }
		public SettingsEditor Settings3 {get; private set; }

		/// <summary>
		/// Each nested class decides which handlers one editor shows. Its property names are the
		/// keys SetEnabledFunction uses, so they must match the lambdas above.
		/// </summary>
		class Settings1Class
		{
			public Settings1Class(ISequence sequence)
			{
				SeqName = sequence.Name;
				SaveDir = sequence.ImageSaveLocation;
				DefFileName = sequence.DefaultImageName;
			}

			public ISetableSmartHandler<string> SeqName {get; private set; }
			public IIxsalinDirectory SaveDir {get; private set; }
			public ISetableSmartHandler<string> DefFileName {get; private set; }
		}

		class Settings2Class
		{
			public Settings2Class(ISequence sequence)
			{
				SeqType = sequence.SeqType;
				NmrRepeats = sequence.TotalRepeats;
				ExpMode = sequence.ExposureMode;
			}

			public ISmartRangeInt NmrRepeats {get; private set; }
			public ISetableSmartHandler<SequenceType> SeqType {get; private set; }
			public ISetableSmartHandler<SequenceExposureMode> ExpMode {get; private set; }
		}

		class Settings3Class
		{
			public Settings3Class(ISequence sequence)
			{
				DlyBeforeStart = sequence.DelayBeforeStart;
				DlyBetweenExp = sequence.DelayBetweenExposures;
			}

			public ISmartRangeTimeSpan DlyBeforeStart {get; private set; }
			public ISmartRangeTimeSpan DlyBetweenExp {get; private set; }
		}
	}
}
