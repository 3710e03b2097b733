using System;
using System.IO;
using System.Linq;
using Dusk.Core.VM;
using Ixsalin.Core.Control;
using Ixsalin.Image;
using SkiaSharp;
using Xunit;

namespace Dusk.Tests
{
    public class SaveTests
    {
        [Fact]
        public void SaveWindowSavesTheLastImageInEachFormatToTheChosenFolder()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                SaveWindowVM save = program.ViewModel.SaveWindowVM;
                Assert.False(program.RunOnMainLoop(() => save.Save.CanPerform.Value));
                CaptureTests.Connect(program);
                CaptureTests.TakeImage(program, TimeSpan.FromMilliseconds(50));
                Assert.True(program.RunOnMainLoop(() => save.Save.CanPerform.Value));
                Assert.Equal(ImageSaveType.FIT, program.RunOnMainLoop(() => Item<ISettingsEditorSimpleEnumItem>(save, "FileType").Value));

                // The folder and name come as the save dialog gives them; the extension picks the
                // format, and the format follows it.
                string folder = Path.Combine(program.DataFolder, "Saved");
                var formats = new[]
                {
                    new { Name = "Image.fit", Type = ImageSaveType.FIT },
                    new { Name = "Image.png", Type = ImageSaveType.PNG },
                    new { Name = "Image.jpg", Type = ImageSaveType.JPEG },
                    new { Name = "Image.jpeg", Type = ImageSaveType.JPEG },
                    new { Name = "Image.tif", Type = ImageSaveType.TIFF },
                    new { Name = "Image.tiff", Type = ImageSaveType.TIFF },
                    new { Name = "Image.FIT", Type = ImageSaveType.FIT },
                    new { Name = "Image.JPG", Type = ImageSaveType.JPEG },
                };
                foreach (var format in formats)
                {
                    string file = Path.Combine(folder, format.Name);
                    SaveAs(program, file);
                    Assert.Equal(format.Type, program.RunOnMainLoop(() => (ImageSaveType)Item<ISettingsEditorSimpleEnumItem>(save, "FileType").Value));
                    AssertFormat(file, format.Type);
                }

                // 8 bit samples of the image data where asked for.
                program.RunOnMainLoop(() => Item<ISettingsEditorSimpleEnumItem>(save, "Mode").Value = ImageSaverMode.Standard);
                program.RunOnMainLoop(() => Item<ISettingsEditorBoolItem>(save, "Is8Bit").Value = true);
                string png8 = Path.Combine(folder, "Image8.png");
                SaveAs(program, png8);
                Assert.Equal(8, File.ReadAllBytes(png8)[24]);
                ushort[] raw = program.RunOnMainLoop(() =>
                {
                    ushort[] pixels = null;
                    program.ViewModel.MainImageFilter.PreFilterImage.PerformOnLatest(i => pixels = ((IMonoImage)i.Image).Pixels.RawArray);
                    return pixels;
                });
                using (SKBitmap decoded = SKBitmap.Decode(png8))
                {
                    int x = decoded.Width / 3, y = decoded.Height / 2;
                    Assert.Equal(raw[y * decoded.Width + x] >> 8, decoded.GetPixel(x, y).Red);
                }
                Assert.Equal(16, File.ReadAllBytes(Path.Combine(folder, "Image.png"))[24]);

                // The image as shown, stretched, where the format allows it.
                Assert.True(program.RunOnMainLoop(() => Item<ISettingsEditorSimpleEnumItem>(save, "Mode").IsVisible));
                program.RunOnMainLoop(() => Item<ISettingsEditorSimpleEnumItem>(save, "Mode").Value = ImageSaverMode.AsOnScreen);
                string shown = Path.Combine(folder, "Shown.jpg");
                SaveAs(program, shown);
                AssertFormat(shown, ImageSaveType.JPEG);
            }
            finally
            {
                program.Stop();
            }
        }

        [Fact]
        public void SaveWithNoFolderOrAFolderWithNoRootGoesToThePicturesFolder()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                CaptureTests.Connect(program);
                CaptureTests.TakeImage(program, TimeSpan.FromMilliseconds(50));
                string pictures = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "Dusk", "Images");

                string saved = SaveAs(program, "Empty");
                Assert.Equal(Path.Combine(pictures, "Empty.fit"), saved);
                AssertFormat(saved, ImageSaveType.FIT);

                saved = SaveAs(program, Path.Combine("nowhere", "Relative.png"));
                Assert.Equal(Path.Combine(pictures, "Relative.png"), saved);
                AssertFormat(saved, ImageSaveType.PNG);
            }
            finally
            {
                program.Stop();
            }
        }

        [Fact]
        public void AutoSaveSavesEachImageOfARunWithNumberedNames()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                CaptureTests.Connect(program);
                MainCameraTabVM tab = program.ViewModel.CameraWindowVM.MainCameraTab;
                string folder = Path.Combine(program.DataFolder, "Auto");
                int count = 0;
                program.RunOnMainLoop(() =>
                {
                    CaptureTests.Item<ISettingsEditorDirectoryItem>(tab.ImageAutoSaver.Settings, "Folder").Value = folder;
                    // The folder button: the picker keeps the folder given.
                    ((SettingsEditorDirectoryItem)CaptureTests.Item<ISettingsEditorDirectoryItem>(tab.ImageAutoSaver.Settings, "Folder")).OpenDialog.Perform();
                    CaptureTests.Item<ISettingsEditorTextItem>(tab.ImageAutoSaver.Settings, "FileName").Value = "Run";
                    Assert.True(tab.ImageAutoSaver.FileNameIsValid);
                    CaptureTests.Item<ISettingsEditorSmartRangeTimeSpanValueItem>(tab.ExposureSettings.Settings, "ExposureTime").Range.Value.Value = TimeSpan.FromMilliseconds(50);
                    program.ViewModel.Camera.ImageGenerated.Updated += i => count++;
                    tab.AutoSave.On.Perform();
                    tab.LoopExposure.On.Perform();
                    tab.TakeImage.On.Perform();
                });
                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => count >= 3), CaptureTests.Timeout);
                program.RunOnMainLoop(() => tab.TakeImage.Off.Perform());
                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => program.ViewModel.Camera.Status.Value == CameraStatus.Standby), CaptureTests.Timeout);

                int taken = program.RunOnMainLoop(() => count);
                string[] files = Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f).ToArray();
                Assert.Equal(Enumerable.Range(1, taken).Select(i => string.Format("Run_{0:0000}.fit", i)).ToArray(), files);
                foreach (string file in files)
                {
                    AssertFormat(Path.Combine(folder, file), ImageSaveType.FIT);
                }
            }
            finally
            {
                program.Stop();
            }
        }

        [Fact]
        public void AutoSaveWithAnInvalidNameSavesNothing()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                CaptureTests.Connect(program);
                MainCameraTabVM tab = program.ViewModel.CameraWindowVM.MainCameraTab;
                string folder = Path.Combine(program.DataFolder, "Auto");
                program.RunOnMainLoop(() =>
                {
                    CaptureTests.Item<ISettingsEditorDirectoryItem>(tab.ImageAutoSaver.Settings, "Folder").Value = folder;
                    CaptureTests.Item<ISettingsEditorTextItem>(tab.ImageAutoSaver.Settings, "FileName").Value = "";
                    Assert.False(tab.ImageAutoSaver.FileNameIsValid);
                    CaptureTests.Item<ISettingsEditorTextItem>(tab.ImageAutoSaver.Settings, "FileName").Value = "a/b";
                    Assert.False(tab.ImageAutoSaver.FileNameIsValid);
                    tab.AutoSave.On.Perform();
                });
                CaptureTests.TakeImage(program, TimeSpan.FromMilliseconds(50));
                Assert.Empty(Directory.GetFiles(folder, "*", SearchOption.AllDirectories));

                program.RunOnMainLoop(() => CaptureTests.Item<ISettingsEditorTextItem>(tab.ImageAutoSaver.Settings, "FileName").Value = "Good");
                Assert.True(program.RunOnMainLoop(() => tab.ImageAutoSaver.FileNameIsValid));
                CaptureTests.TakeImage(program, TimeSpan.FromMilliseconds(50));
                Assert.Equal(new[] { "Good_0001.fit" }, Directory.GetFiles(folder).Select(Path.GetFileName).ToArray());
            }
            finally
            {
                program.Stop();
            }
        }

        /// <summary>
        /// Presses Save with the file the save dialog gives, and waits for the file; returns the
        /// file the saver wrote.
        /// </summary>
        static string SaveAs(DuskProgram program, string file)
        {
            SaveWindowVM save = program.ViewModel.SaveWindowVM;
            string saved = program.RunOnMainLoop(() =>
            {
                Item<ISettingsEditorTextItem>(save, "FileName").Value = file;
                save.Save.Perform();
                return Item<ISettingsEditorTextItem>(save, "FileName").Value;
            });
            DuskProgram.WaitFor(() => File.Exists(saved) && new FileInfo(saved).Length > 0, CaptureTests.Timeout);
            return saved;
        }

        static void AssertFormat(string file, ImageSaveType type)
        {
            byte[] bytes = null;
            DuskProgram.WaitFor(() =>
            {
                try
                {
                    bytes = File.ReadAllBytes(file);
                    return bytes.Length > 0;
                }
                catch (IOException)
                {
                    return false;
                }
            }, CaptureTests.Timeout);
            switch (type)
            {
                case ImageSaveType.FIT:
                    Assert.StartsWith("SIMPLE  =", System.Text.Encoding.ASCII.GetString(bytes, 0, 9));
                    break;
                case ImageSaveType.PNG:
                    Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, bytes.Take(4).ToArray());
                    Assert.NotNull(SKBitmap.Decode(bytes));
                    break;
                case ImageSaveType.JPEG:
                    Assert.Equal(new byte[] { 0xFF, 0xD8 }, bytes.Take(2).ToArray());
                    Assert.NotNull(SKBitmap.Decode(bytes));
                    break;
                case ImageSaveType.TIFF:
                    Assert.Equal("II*", System.Text.Encoding.ASCII.GetString(bytes, 0, 3));
                    break;
            }
        }

        static T Item<T>(SaveWindowVM save, string id) where T : class
        {
            return CaptureTests.Item<T>(save.SettingsEditor, id);
        }
    }
}
