using Ixsalin.Core;
using static Ixsalin.Core.Performance;
using System.IO.MemoryMappedFiles;

namespace Ixsalin.Image
{
    public class ImageFilter : BaseTimeListener, IImageFilterUpdator, IImageFilter
    {
        private class ImageFilterThread : IxsalinThreadBase
        {
            /// <summary>
            /// The performer is created here and used only on the worker thread, so filtering runs
            /// off the caller's thread.
            /// </summary>
            public ImageFilterThread(ITimingHelper timingHelper, IIxsalinMemoryMappedFileFactory memoryMappedFileFactory = null) :
                base("ImageFilterThread")
            {
                this.dataManager = new ImageFilterThreadDataManager(memoryMappedFileFactory);
                this.imageFilterPerformer = new ImageFilterPerformer(ImageFilterPerformerMode.CreateBytes, memoryMappedFileFactory);

                this.Start(Thread_Main);
            }

            public void Set(IImage image, IImageFiltersEditor filters)
            {
                this.dataManager.Set(image, filters);
                // The data is stored before the thread is signalled, so the wake-up always sees
                // the latest image and filters.
                this.ARESet();
            }

            public void Set(IImageFiltersEditor filters)
            {
                this.dataManager.Set(filters);
                this.ARESet();
            }

            private void Thread_Main()
            {
                while (true)
                {
                    this.AREWaitOne();

                    // Stopping is signalled by a wake-up with IsRunning false, so shutdown must
                    // set the event after clearing the flag.
                    if (!this.IsRunning)
                        break;

                    App.TimeAction(IxsalinImagePerformanceSections.ImageFilterThreadMain, () =>
                    {
                        IImageFilterThreadData data = null;
                        FilterInfo filterInfo = null;
                        App.TimeAction(IxsalinImagePerformanceSections.ImageFilterThreadMainGetFilterInfo, () =>
                        {
                            // GetEdit and Commit bracket one filter pass. Results become visible
                            // to listeners only after Commit.
                            data = this.dataManager.GetEdit();
                            filterInfo = new FilterInfo(data.PreImage.Image, data.FilterDetails, data.PreImageIsNew);
                        });


                        App.TimeFunction(IxsalinImagePerformanceSections.ImageFilterThreadMainPerform, this.imageFilterPerformer.FilterImage, filterInfo, data.FilteredImage.FilterBytes);

                        App.TimeAction(IxsalinImagePerformanceSections.ImageFilterThreadMainFinish, () =>
                      {
                          this.dataManager.Commit();
                      });
                    });
                }
            }

            /// <summary>
            /// Called on a repeating timer. It fires completed results from the data manager
            /// outside the worker thread.
            /// </summary>
            public void Cycle()
            {
                dataManager.Fire();
            }

            private ImageFilterThreadDataManager dataManager;
            private ImageFilterPerformer imageFilterPerformer;

            public ISmartFireAndForget<IPreFilteredImage> PreFilterImage
            {
                get { return this.dataManager.PreImage; }
            }

            public ISmartFireAndForget<IFilteredImage> FilteredImage
            {
                get { return this.dataManager.FilteredImage; }
            }
        }

        private SmartHandler<IIxsalinBitmap> bitmap;
        private SmartHandler<IImage> preFilter;
        private IImageFiltersEditor imageFilters;
        private ImageFilterThread filterThread;
        private BitmapManager bitmapManager;

        private bool hasNewImage;

        public ImageFilter(ITimingHelper timingHelper, IOSHelperImage osHelper, IImageFiltersEditor imageFilters = null, IIxsalinMemoryMappedFileFactory memoryMappedFileFactory = null, BitmapType bitmapType = BitmapType.WritableBitmap) :
            base(timingHelper)
        {
            this.filterThread = AddChild<ImageFilterThread>(new ImageFilterThread(timingHelper, memoryMappedFileFactory));

            // Default filters read the thread's pre-filter image.
            this.imageFilters = imageFilters != null ? imageFilters : new ImageFilters(this.filterThread.PreFilterImage);

            this.hasNewImage = false;
            this.bitmap = new SmartHandler<IIxsalinBitmap>();
            this.preFilter = new SmartHandler<IImage>();
            this.bitmapManager = new BitmapManager(bitmapType, memoryMappedFileFactory, osHelper);
                                                
            this.AddListen(this.imageFilters.ColourBalance, OnFilterChanged);
            this.AddListen(this.imageFilters.Saturation, OnFilterChanged);            
            this.AddListen(this.imageFilters.PixelStretcher.ValuesUpdated, (IPixelStretcherInfo i) =>
            {
                OnFilterChanged();
            });
            this.AddListen(this.imageFilters.DisplayInfo.UseDisplayInfo, OnFilterChanged);
            this.AddListen(this.imageFilters.DisplayInfo.DisplaySize, OnFilterChanged);
                        
            // Receives committed filter output and turns it into a bitmap.
            AddListen<IFilteredImage>(filterThread.FilteredImage, OnFilteredImage);

            this.AddRepeat(() =>
            {                
                this.filterThread.Cycle();
            }, "ImageFilter-Cycle");
        }

        public void Update(IImage image)
        {
            // While set, filter change events raised by the auto-range and colour balance updates
            // below are ignored. The single Set call that follows then carries both the image and
            // the filters.
            hasNewImage = true;
            preFilter.Value = image;
            App.TimeAction(IxsalinImagePerformanceSections.SetPixelStretcher, () =>
            {                
                imageFilters.PixelStretcher.SetAutoRangeValues(image);
            });

            App.TimeAction(IxsalinImagePerformanceSections.SetColourBalance, () =>
            {
                imageFilters.ColourBalance.SetImage(image);
            });

            filterThread.Set(image, imageFilters);           
            hasNewImage = false;
        }

        private void OnFilteredImage(IFilteredImage image)
        {
            // A result without image details clears the bitmap instead of building one.
            if(image.ImageDetails == null)
            {
                App.TimeAction(IxsalinImagePerformanceSections.BitmapManager, () =>
                {
                    this.bitmap.Value = null;
                });
                return;
            }

            App.TimeAction(IxsalinImagePerformanceSections.BitmapManager, () =>
            {
                this.bitmap.SetAndFire(bitmapManager.Update(image.FilterBytes, image.ImageType, image.ImageDetails));
            });
        }

        private void OnFilterChanged()
        {
            // Suppresses re-filtering while Update is changing filters for a new image.
            if (hasNewImage)
                return;            

            filterThread.Set(imageFilters);
        }

        public ISmartFireAndForget<IPreFilteredImage> PreFilterImage
        {
            get { return this.filterThread.PreFilterImage; }
        }

        public ISmartHandler<IImage> PreFilter
        {
            get { return this.preFilter; }
        }

        public ISmartHandler<IIxsalinBitmap> Bitmap
        {
            get { return this.bitmap; }
        }

        public IImageFiltersEditor Filters
        {
            get { return this.imageFilters; }
        }

        public ISetableSmartHandler<bool> UseMemoryMappedFileForBitmap
        {
            get { return this.bitmapManager.UseMemoryMappedFile; }
        }
    }

    public class ImageFilterResult : IImageFilterResult
    {
        public ImageFilterResult()
        {
            PreFilter = null;
            PostFilter = null;
            MMF = null;
            MMFDetails = null;
            IsNewPreImage = false;
        }

        public ImageFilterResult(IImage preFilter, IImage postImage, IIxsalinMemoryMappedFile mmf, IImageDetails mmfDetails, bool isNewPreImage)
        {
            this.PreFilter = preFilter;
            this.PostFilter = postImage;
            this.MMF = mmf;
            this.MMFDetails = mmfDetails;
            this.IsNewPreImage = isNewPreImage;
        }

        public IImage PreFilter { get; set; }
        public IImage PostFilter { get; set; }
        public IIxsalinMemoryMappedFile MMF { get; set; }
        public IImageDetails MMFDetails { get; set; }
        public bool IsNewPreImage { get; set; }
    }

    public class FilterInfo : IFilterInfo
    {
        public FilterInfo(IImage image, IImageFilterDetails details, bool isNewImage)
        {
            this.Image = image;
            this.FilterDetails = details;
            this.IsNewImage = isNewImage;
        }

        public IImage Image { get; private set; }
        public IImageFilterDetails FilterDetails { get; private set; }
        public bool IsNewImage { get; private set; }
    }
}
