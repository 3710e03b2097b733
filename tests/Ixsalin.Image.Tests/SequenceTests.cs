using System;
using System.IO;
using System.Linq;
using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.Image.Mock;
using Xunit;

namespace Ixsalin.Image.Tests
{
    public class SequenceTests
    {
        [Fact]
        public void RowsAreNamedKeptInRangeMovedDeletedAndSavedAndLoaded()
        {
            var dir = TestFrames.TempDir();
            var sequence = new Sequence("Night", dir);
            sequence.DefaultImageName.Value = "M42";
            sequence.AddRow.Perform();
            sequence.AddRow.Perform();
            sequence.AddRow.Perform();
            Assert.Equal(new[] { "M42_1", "M42_2", "M42_3" }, sequence.Rows.Select(r => r.Filename.Value).ToArray());

            var row = sequence.Rows[1];
            row.Binning.Value.Value = 20;
            row.ExposureTime.Value.Value = TimeSpan.FromSeconds(1.3);
            row.FilterWheel.Value.Value = 4;
            row.On.Value = false;
            Assert.Equal(16, row.Binning.Value.Value);
            Assert.Contains(row.ExposureTime.Value.Value, CameraExposureDefaults.ExposureValues);

            sequence.SelectedRow.Value = sequence.Rows[2];
            sequence.MoveSelectedRowUp.Perform();
            Assert.Equal(new[] { "M42_1", "M42_3", "M42_2" }, sequence.Rows.Select(r => r.Filename.Value).ToArray());
            sequence.MoveSelectedRowDown.Perform();
            Assert.Equal("M42_3", sequence.Rows[2].Filename.Value);
            sequence.SelectedRow.Value = sequence.Rows[0];
            sequence.MoveSelectedRowUp.Perform();
            Assert.Equal(new[] { "M42_1", "M42_2", "M42_3" }, sequence.Rows.Select(r => r.Filename.Value).ToArray());
            sequence.DeleteSelectedRow.Perform();
            Assert.Null(sequence.SelectedRow.Value);
            Assert.Equal(new[] { "M42_2", "M42_3" }, sequence.Rows.Select(r => r.Filename.Value).ToArray());

            sequence.TotalRepeats.Value.Value = 3;
            sequence.SeqType.Value = SequenceType.Grouped;
            sequence.Save.Perform();
            var loaded = new Sequence(dir);
            loaded.LoadXML(Path.Combine(dir, $"Night_{sequence.ID.Value}.xml"));

            Assert.Equal(sequence.ID.Value, loaded.ID.Value);
            Assert.Equal(3, loaded.TotalRepeats.Value.Value);
            Assert.Equal(SequenceType.Grouped, loaded.SeqType.Value);
            Assert.Equal(2, loaded.Rows.Count);
            var back = loaded.Rows[0];
            Assert.Equal(row.ID.Value, back.ID.Value);
            Assert.False(back.On.Value);
            Assert.Equal(16, back.Binning.Value.Value);
            Assert.Equal(4, back.FilterWheel.Value.Value);
            Assert.Equal(row.ExposureTime.Value.Value, back.ExposureTime.Value.Value);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void SequencerTakesRowsInSequenceOrderSkipsRowsThatAreOffAndSavesEachImage()
        {
            var dir = TestFrames.TempDir();
            var timing = new TestTimingHelper();
            var camera = new GuideCameraMock(timing, dir);
            var sequence = new Sequence("Run", dir);
            var sequencer = new Sequencer2(timing, camera, new FilterWheelEmpty(), sequence);
            camera.Connect();
            sequence.ImageSaveLocation.Path.Value = dir;
            sequence.TotalRepeats.Value.Value = 2;
            foreach (var name in new[] { "A", "B", "C" })
            {
                sequence.DefaultImageName.Value = name;
                sequence.AddRow.Perform();
                sequence.Rows[sequence.Rows.Count - 1].ExposureTime.Value.Value = TimeSpan.FromMilliseconds(1);
            }
            sequence.Rows[1].On.Value = false;
            try
            {
                sequence.SeqType.Value = SequenceType.Grouped;
                sequencer.StartStopToggle.Toggle.Perform();
                Assert.Equal(new[] { "A_1", "A_1", "C_3", "C_3" }, sequencer.ToDoList.Select(r => r.Filename).ToArray());
                sequencer.StartStopToggle.Toggle.Perform();

                sequence.SeqType.Value = SequenceType.Sequential;
                sequencer.StartStopToggle.Toggle.Perform();
                Assert.Equal(new[] { "A_1", "C_3", "A_1", "C_3" }, sequencer.ToDoList.Select(r => r.Filename).ToArray());
                Assert.True(timing.CycleUntil(() => !sequencer.StartStopToggle.IsOn.Value, 20000));

                var files = Directory.GetFiles(dir, "*.fit").Select(Path.GetFileName).OrderBy(f => f).ToArray();
                Assert.Equal(new[] { "A_1_1_1_of_2.fit", "A_1_1_2_of_2.fit", "C_3_3_1_of_2.fit", "C_3_3_2_of_2.fit" }, files);
                Assert.True(FITSParser.GetImageDetails(Path.Combine(dir, files[0]), out var details, out var pixels, out var type));
                Assert.Equal(camera.Subframe.Width.Value.Value, details.Width);
            }
            finally
            {
                sequencer.Shutdown();
                camera.Shutdown();
                Directory.Delete(dir, true);
            }
        }
    }
}
