/*
 * Drives the camera window: five tab toggles (main camera, guide camera, focuser, sequencer,
 * setup) act as a single-choice selector, and two more toggles pick the main or guide focuser
 * sub-page. The constructor builds the child tab view models from the equipment manager's main and
 * guide imagers and gives one shared SetupTabVM to both filter wheel view models. The advanced
 * settings ShowGuide and ShowFocuser are watched, so hiding a section while its tab is current
 * falls back to the main camera tab. Toggle on-actions call AssertTabPage or AssertFocusPage, and
 * the Show* properties read back the toggles' IsOn state.
 */
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Core.Graph;
using Ixsalin.Core.VM;
using Ixsalin.Image;
using Ixsalin.Image.Control;
using Dusk.Core.Model;

namespace Dusk.Core.VM
{
    public class CameraWindowVM : IxsalinWindowVMBase
    {
        enum TabPage
        {
            MainCamera,
            GuideCamera,
            Focuser,
            Sequencer,
            Setup
        }

        enum TabPageFocus
        {
            MainCamera,
            GuideCamera
        }

        private IDuskApp app;
        private IAdvancedSettings advancedSettings;
        /// <summary>
        /// Holds the selected tab for the visibility checks. The constructor overwrites this
        /// initial value with Setup, and after that only AssertTabPage changes it.
        /// </summary>
        private TabPage currentTab = TabPage.MainCamera;

        private SmartToggle goMainCameraTab;
        private SmartToggle goGuideCameraTab;
        private SmartToggle goFocuserTab;
        private SmartToggle goSequencerTab;
        private SmartToggle goSetupTab;

        private SmartToggle goFocusMain;
        private SmartToggle goFocusGuide;

        public CameraWindowVM(ITimingHelper timing, IDuskApp app, GuideVM guideVM, 
            DisplayWindowVM guideDisplayVM, FWVM mainFWVM, FWVM guideFWVM, 
            SubframeVM mainSubFrameVM, SubframeVM guideSubFrameVM, SequencerTabVM sequenceWindowVM)
            : base(string.Empty, timing)
        {
            this.app = app;

            IImager mainImager = app.EquipmentManager.MainImager;
            IImager guideImager = app.EquipmentManager.GuideImager;

            // Each tab toggle's on action selects its page through AssertTabPage, which sets the
            // state of all five toggles. The off action is SmartAction.Empty.
            goMainCameraTab = new SmartToggle(new SmartAction(() => { AssertTabPage(TabPage.MainCamera); }, null), "", SmartAction.Empty, string.Empty);
            goGuideCameraTab = new SmartToggle(new SmartAction(() => { AssertTabPage(TabPage.GuideCamera); }, null), "", SmartAction.Empty, string.Empty);
            goFocuserTab = new SmartToggle(new SmartAction(() => { AssertTabPage(TabPage.Focuser); }, null), "", SmartAction.Empty, string.Empty);
            goSequencerTab = new SmartToggle(new SmartAction(() => { AssertTabPage(TabPage.Sequencer); }, null), "", SmartAction.Empty, string.Empty);
            goSetupTab = new SmartToggle(new SmartAction(() => { AssertTabPage(TabPage.Setup); }, null), "", SmartAction.Empty, string.Empty);

            // The focus toggles follow the same single-choice scheme as the tabs, with Main and
            // Guide as their texts.
            goFocusMain = new SmartToggle(new SmartAction(() => { AssertFocusPage(TabPageFocus.MainCamera); }, null), "Main", SmartAction.Empty, "Main");
            goFocusGuide = new SmartToggle(new SmartAction(() => { AssertFocusPage(TabPageFocus.GuideCamera); }, null), "Guide", SmartAction.Empty, "Guide");

            // These calls must come after all seven toggles are created, because they set every
            // toggle's state. The window therefore opens on the Setup tab with the main focuser
            // page.
            AssertTabPage(TabPage.Setup);
            AssertFocusPage(TabPageFocus.MainCamera);

            // The SetupTabVM is created before the two SetSetup calls, so both filter wheel view
            // models receive the same instance.
            this.SetupTab = new SetupTabVM(app);
            mainFWVM.SetSetup(this.SetupTab);
            guideFWVM.SetSetup(this.SetupTab);
            this.SequencerTabVM = sequenceWindowVM;

            this.MainCameraTab = new MainCameraTabVM(timing, app.EquipmentManager.MainImager);
            this.GuideTab = new GuideTabVM(guideImager, guideVM, guideDisplayVM);
            this.CameraInfoVM = new CameraInfoVM(mainImager.Camera, guideImager.Camera);
            this.MainFocusTab = new FocusTabVM(mainImager, app.AdvancedSettings);
            this.GuideFocusTab = new FocusTabVM(guideImager, app.AdvancedSettings);

            this.advancedSettings = app.AdvancedSettings;
            // Each setting is registered twice. AddFireChange refreshes the matching Show
            // property, and AddListen runs the check that moves off a tab that has just been
            // hidden.
            this.AddFireChange(advancedSettings.ShowGuide, () => this.ShowGuide);
            this.AddListen(advancedSettings.ShowGuide, this.CheckGuideVisibility);
            this.AddFireChange(advancedSettings.ShowFocuser, () => this.ShowFocuser);
            this.AddListen(advancedSettings.ShowFocuser, this.CheckFocuserVisibility);

            // Tab and focus toggle states feed the Show* properties, so the view learns of a page
            // change through the toggles rather than through currentTab.
            this.AddFireChange(goMainCameraTab.IsOn, () => this.ShowMainTab);
            this.AddFireChange(goGuideCameraTab.IsOn, () => this.ShowGuideTab);
            this.AddFireChange(goFocuserTab.IsOn, () => this.ShowFocuserTab);
            this.AddFireChange(goSequencerTab.IsOn, () => this.ShowSequencerTab);
            this.AddFireChange(goSetupTab.IsOn, () => this.ShowSetupTab);

            this.AddFireChange(goFocusMain.IsOn, () => this.ShowFocusMain);
            this.AddFireChange(goFocusGuide.IsOn, () => this.ShowFocusGuide);
        }

        /// <summary>
        /// Records the page and turns each tab toggle on only when it matches. For example,
        /// selecting Focuser leaves GoFocuserTab on and the other four off.
        /// </summary>
        private void AssertTabPage(TabPage page)
        {
            currentTab = page;
            goMainCameraTab.SetIsOn(page == TabPage.MainCamera);
            goGuideCameraTab.SetIsOn(page == TabPage.GuideCamera);
            goFocuserTab.SetIsOn(page == TabPage.Focuser);
            goSequencerTab.SetIsOn(page == TabPage.Sequencer);
            goSetupTab.SetIsOn(page == TabPage.Setup);
        }

        /// <summary>
        /// Unlike AssertTabPage, this records the focus page in no field, so the two toggles are
        /// its only state.
        /// </summary>
        private void AssertFocusPage(TabPageFocus page)
        {
            goFocusMain.SetIsOn(page == TabPageFocus.MainCamera);
            goFocusGuide.SetIsOn(page == TabPageFocus.GuideCamera);
        }

        /// <summary>
        /// Does nothing while the guide section is shown. When the section is hidden and the guide
        /// camera tab is current, the main camera tab is selected instead. Any other current tab is
        /// left as it is.
        /// </summary>
        private void CheckGuideVisibility()
        {
            if (advancedSettings.ShowGuide.Value)
                return;

            if (currentTab == TabPage.GuideCamera)
                this.AssertTabPage(TabPage.MainCamera);
        }

        /// <summary>
        /// Follows the same rule as CheckGuideVisibility, for the focuser: hiding it while the
        /// Focuser tab is current switches to the main camera tab.
        /// </summary>
        private void CheckFocuserVisibility()
        {
            if (advancedSettings.ShowFocuser.Value)
                return;

            if (currentTab == TabPage.Focuser)
                this.AssertTabPage(TabPage.MainCamera);
        }

        public ISmartToggle GoMainCameraTab { get { return goMainCameraTab; } }
        public ISmartToggle GoGuideCameraTab { get { return goGuideCameraTab; } }
        public ISmartToggle GoFocuserTab { get { return goFocuserTab; } }
        public ISmartToggle GoSequencerTab { get { return goSequencerTab; } }
        public ISmartToggle GoSetupTab { get { return goSetupTab; } }

        /// <summary>
        /// These read the toggle states that AssertTabPage sets, not currentTab.
        /// </summary>
        public bool ShowMainTab { get { return goMainCameraTab.IsOn.Value; } }
        public bool ShowGuideTab { get { return goGuideCameraTab.IsOn.Value; } }
        public bool ShowFocuserTab { get { return goFocuserTab.IsOn.Value; } }
        public bool ShowSequencerTab { get { return goSequencerTab.IsOn.Value; } }
        public bool ShowSetupTab { get { return goSetupTab.IsOn.Value; } }


        public ISmartToggle GoFocusMain { get { return goFocusMain; } }
        public ISmartToggle GoFocusGuide { get { return goFocusGuide; } }

        public bool ShowFocusMain { get { return goFocusMain.IsOn.Value; } }
        public bool ShowFocusGuide { get { return goFocusGuide.IsOn.Value; } }

        public bool ShowGuide { get { return advancedSettings.ShowGuide.Value; } }
        public bool ShowFocuser { get { return advancedSettings.ShowFocuser.Value; } }


        public SetupTabVM SetupTab { get; private set; }
        public SequencerTabVM SequencerTabVM { get; private set; }
        public FocusTabVM MainFocusTab { get; private set; }
        public FocusTabVM GuideFocusTab { get; private set; }
        public GuideTabVM GuideTab { get; private set; }
        public MainCameraTabVM MainCameraTab { get; private set; }
        public CameraInfoVM CameraInfoVM { get; private set; }

        public IButtonImageManager ButtonImageManager { get { return app.ButtonImageManager; } }

        public ButtonType LAI { get { return ButtonType.LeftArrowDown; } }
        public ButtonType RAI { get { return ButtonType.RightArrowDown; } }

    }
}
