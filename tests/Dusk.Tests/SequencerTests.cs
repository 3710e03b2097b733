using System;
using System.IO;
using System.Linq;
using Dusk.Core.VM;
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Image;
using Ixsalin.IxsalinXamarin.Mac.Controls;
using Xamarin.Forms;
using Xunit;

namespace Dusk.Tests
{
    /// <summary>
    /// The Sequencer tab of the Camera window, through the view models MainPage builds, with the
    /// camera driver stand-in as main camera.
    /// </summary>
    public class SequencerTests
    {
        static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        [Fact]
        public void TwoRowSequenceIsEditedSavedLoadedRunAndSavesItsImages()
        {
            DuskProgram program = DuskProgram.Start();
            string saveDir = Path.Combine(program.DataFolder, "SequenceImages");
            try
            {
                SequencerTabVM tab = program.ViewModel.CameraWindowVM.SequencerTabVM;
                // The camera's internal filter wheel, chosen in the Setup tab.
                program.RunOnMainLoop(() =>
                    program.ViewModel.CameraWindowVM.SetupTab.MainCameraImagerManagerVM.FilterWheelSettings.Items
                        .OfType<Ixsalin.Core.Control.ISettingsEditorSimpleEnumItem>().Single(i => i.ID == "Type").Value = FilterWheelSource.Internal);
                CaptureTests.Connect(program);

                string file = program.RunOnMainLoop(() =>
                {
                    program.ViewModel.CameraWindowVM.GoSequencerTab.Toggle.Perform();
                    ISequence sequence = tab.SequenceRowsVM.Sequence;
                    sequence.ClearRows.Perform();

                    // The three settings panels show the sequence's rows; its name and a new
                    // save folder are set there.
                    SequenceVM settings = tab.SequenceVM;
                    foreach (SettingsEditor panel in new[] { settings.Settings1, settings.Settings2, settings.Settings3 })
                    {
                        SettingsEditorViewer viewer = DuskProgram.PageOf(program.Window("Camera")).LogicalChildrenAndSelf()
                            .OfType<SettingsEditorViewer>().Single(v => v.Settings == panel);
                        Assert.Equal(panel.Items.Count, viewer.FindByName<Grid>("MainGrid").RowDefinitions.Count);
                    }
                    Assert.Equal(new[] { "SeqName", "SaveDir", "DefFileName" }, settings.Settings1.Items.OfType<ISettingsEditorItemManager>().Select(i => i.ID));
                    Assert.Equal(new[] { "NmrRepeats", "SeqType", "ExpMode" }, settings.Settings2.Items.OfType<ISettingsEditorItemManager>().Select(i => i.ID));
                    Assert.Equal(new[] { "DlyBeforeStart", "DlyBetweenExp" }, settings.Settings3.Items.OfType<ISettingsEditorItemManager>().Select(i => i.ID));
                    CaptureTests.Item<ISettingsEditorDirectoryItem>(settings.Settings1, "SaveDir").Value = saveDir;
                    CaptureTests.Item<ISettingsEditorTextItem>(settings.Settings1, "SeqName").Value = "Night";

                    // Add three rows, delete the middle one, edit the two left.
                    tab.AddRow.Perform();
                    tab.AddRow.Perform();
                    tab.AddRow.Perform();
                    Assert.Equal(3, tab.SequenceRowsVM.Rows.Count);
                    tab.SequenceRowsVM.Rows[1].Delete.Perform();
                    Assert.Equal(2, tab.SequenceRowsVM.Rows.Count);

                    SequenceRowVM first = tab.SequenceRowsVM.Rows[0];
                    first.Filename = "Lum";
                    first.ExposureTime.Value.Value = TimeSpan.FromMilliseconds(100);
                    first.Binning.Value.Value = 2;
                    first.FilterWheel.Value.Value = 1;
                    SequenceRowVM second = tab.SequenceRowsVM.Rows[1];
                    second.Filename = "Red";
                    second.ExposureTime.Value.Value = TimeSpan.FromMilliseconds(50);
                    second.Binning.Value.Value = 1;
                    second.FilterWheel.Value.Value = 2;

                    Assert.Equal("Night", sequence.Name.Value);
                    sequence.Save.Perform();
                    return Path.Combine(program.SettingsFolder, "Equipment", "MainImager", "Sequences", "Night_" + sequence.ID.Value + ".xml");
                });
                Assert.True(File.Exists(file));

                SequencerVM sequencer = tab.SequencerVM;
                program.RunOnMainLoop(() =>
                {
                    Assert.True(sequencer.ToggleSequencer.Toggle.CanPerform.Value);
                    sequencer.ToggleSequencer.Toggle.Perform();
                    Assert.True(tab.SequencerIsRunning);
                    Assert.True(sequencer.ShowProgress);
                });

                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => !tab.SequencerIsRunning), Timeout);
                program.RunOnMainLoop(() =>
                {
                    Assert.Equal("2 / 2", sequencer.ProgressString);
                    Assert.False(sequencer.ToggleSequencer.IsOn.Value);
                    Assert.Equal(1.0, sequencer.Progress);
                });

                string[] images = Directory.GetFiles(saveDir, "*.fit").Select(Path.GetFileName).OrderBy(n => n).ToArray();
                Assert.Equal(new[] { "Lum_1_1_of_1.fit", "Red_2_1_of_1.fit" }, images);
                // Each image was taken with its row's binning and exposure.
                IImageDetails lum = Details(Path.Combine(saveDir, images[0]));
                IImageDetails red = Details(Path.Combine(saveDir, images[1]));
                Assert.Equal(red.Width / 2, lum.Width);
                Assert.Equal(TimeSpan.FromMilliseconds(100), lum.ExposureTime);
                Assert.Equal(TimeSpan.FromMilliseconds(50), red.ExposureTime);
                // and its filter, numbered from 1 in the row and in the image.
                Assert.Equal((ushort?)1, lum.Filter);
                Assert.Equal((ushort?)2, red.Filter);

                // A run of longer exposures shows its state and stops when told.
                program.RunOnMainLoop(() =>
                {
                    tab.SequenceRowsVM.Rows[0].ExposureTime.Value.Value = TimeSpan.FromSeconds(5);
                    sequencer.ToggleSequencer.Toggle.Perform();
                });
                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => sequencer.CurrentState == "Wait For Image"), Timeout);
                program.RunOnMainLoop(() =>
                {
                    Assert.Equal("1 / 2", sequencer.ProgressString);
                    sequencer.ToggleSequencer.Toggle.Perform();
                    Assert.False(tab.SequencerIsRunning);
                    Assert.False(sequencer.ShowProgress);
                });
                Assert.Equal(2, Directory.GetFiles(saveDir, "*.fit").Length);
            }
            finally
            {
                program.Stop();
            }

            // The next start's sequence manager loads the saved sequence.
            DuskProgram again = DuskProgram.Start(program.DataFolder);
            try
            {
                again.RunOnMainLoop(() =>
                {
                    SequencerTabVM tab = again.ViewModel.CameraWindowVM.SequencerTabVM;
                    ISequence loaded = Assert.Single(tab.SequenceManagerVM.Sequences);
                    Assert.Equal("Night", loaded.Name.Value);
                    Assert.Equal(new[] { "Lum", "Red" }, tab.SequenceRowsVM.Rows.Select(r => r.Filename).ToArray());
                    Assert.Equal(TimeSpan.FromMilliseconds(50), tab.SequenceRowsVM.Rows[1].ExposureTime.Value.Value);
                    Assert.Equal(2, tab.SequenceRowsVM.Rows[0].Binning.Value.Value);
                    Assert.Equal(2, tab.SequenceRowsVM.Rows[1].FilterWheel.Value.Value);
                });
            }
            finally
            {
                again.Stop();
            }
        }

        [Fact]
        public void NewSequenceFirstRunOnAFreshStartMakesItsImageFolder()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                string folder = StartOneRowSequence(program, null);
                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => !program.ViewModel.CameraWindowVM.SequencerTabVM.SequencerIsRunning), Timeout);
                Assert.Single(Directory.GetFiles(folder, "*.fit"));
            }
            finally
            {
                program.Stop();
            }
        }

        [Fact]
        public void SequenceWithAMissingScriptIsRefusedAndHandsTheToggleBack()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                SequencerTabVM tab = program.ViewModel.CameraWindowVM.SequencerTabVM;
                string folder = StartOneRowSequence(program, Path.Combine(program.DataFolder, "missing.vbs"));
                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => !tab.SequencerVM.ToggleSequencer.IsOn.Value), TimeSpan.FromSeconds(1));
                program.RunOnMainLoop(() => Assert.False(tab.SequencerIsRunning));
                Assert.False(Directory.Exists(folder));
            }
            finally
            {
                program.Stop();
            }
        }

        /// <summary>
        /// Connects the main camera and starts a sequence of one short row, with scripting on and
        /// the row's script when one is given, into the default image folder, which is emptied
        /// first as on a first start (the tests' programs share it). Returns that folder.
        /// </summary>
        static string StartOneRowSequence(DuskProgram program, string script)
        {
            SequencerTabVM tab = program.ViewModel.CameraWindowVM.SequencerTabVM;
            CaptureTests.Connect(program);
            string folder = program.RunOnMainLoop(() =>
            {
                ISequence sequence = tab.SequenceRowsVM.Sequence;
                sequence.ClearRows.Perform();
                tab.AddRow.Perform();
                tab.SequenceRowsVM.Rows[0].ExposureTime.Value.Value = TimeSpan.FromMilliseconds(50);
                if (script != null)
                {
                    CaptureTests.Item<ISettingsEditorBoolItem>(program.ViewModel.AdvancedWindowVM.AdvancedSettings, "ShowScripting").Value = true;
                    tab.SequenceRowsVM.Rows[0].Script = script;
                }
                return sequence.ImageSaveLocation.Path.Value;
            });
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }

            program.RunOnMainLoop(() => tab.SequencerVM.ToggleSequencer.Toggle.Perform());
            return folder;
        }

        [Fact]
        public void SequenceWithNoRowsCannotStart()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                SequencerTabVM tab = program.ViewModel.CameraWindowVM.SequencerTabVM;
                CaptureTests.Connect(program);
                program.RunOnMainLoop(() =>
                {
                    tab.SequenceRowsVM.Sequence.ClearRows.Perform();
                    Assert.Empty(tab.SequenceRowsVM.Rows);
                    Assert.False(tab.SequencerVM.ToggleSequencer.Toggle.CanPerform.Value);
                    tab.SequencerVM.ToggleSequencer.Toggle.Perform();
                    Assert.False(tab.SequencerIsRunning);
                    Assert.False(tab.SequencerVM.ToggleSequencer.IsOn.Value);
                });
            }
            finally
            {
                program.Stop();
            }
        }

        static IImageDetails Details(string file)
        {
            IImageDetails details;
            ushort[] pixels;
            ImageType? type;
            Assert.True(FITSParser.GetImageDetails(file, out details, out pixels, out type));
            return details;
        }
    }
}
