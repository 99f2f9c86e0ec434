/*
 * Checks whether this machine's ME driver and firmware need an update, and runs that update from a
 * WPF window. After Loaded, a queued delegate checks the driver, classifies the processor, reads
 * the installed versions, picks the hotfix package and compares versions to set MEUpdateSelection;
 * any stop becomes a dialog with Apply disabled. Apply, or a two-second timer under --AutoRun,
 * starts a driver or firmware background worker. A successful driver install registers an
 * --AutoRun relaunch, and both successful paths reboot after five seconds. The skin manager feeds
 * accent and theme changes back through the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Norrano.Diagnostics;
using Norrano.IntelME;
using Norrano.IntelME.BackgroundWorkers;
using Norrano.IntelME.HotFix;
using Norrano.IntelME.Preferences;
using Norrano.MetroControls;
using Norrano.MultiLanguage;
using Norrano.Processor;
using Norrano.Processor.Intel;
using Norrano.Resources.EasyTune;
using Norrano.SkinColor;
using Norrano.SystemManagement;
using Norrano.Xml;
using FendeDor.CustomUserControls;
using FendeDor.Themes;
using FendeDor.Utilities;
using FendeDor.Utilities.CommandArguments;
using MahApps.Metro;
using MahApps.Metro.Controls;
using CommandLine;

namespace FendeDor
{
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Defaults to NorranoMotherboard; InitGuiResource overwrites it with the value read from
        /// the skin settings.
        /// </summary>
        public static readonly DependencyProperty MotherboardProductTypeProperty = DependencyProperty.Register("MotherboardProductType", typeof(MotherboardProductTypes), typeof(MainWindow), new UIPropertyMetadata(MotherboardProductTypes.NorranoMotherboard));

        /// <summary>
        /// Left null by the constructor; Dispatcher_ShutdownStarted disposes it only when it is
        /// non-null.
        /// </summary>
        private MultiLanguagePath m_cultureManager;
        /// <summary>
        /// Created lazily by InitAccentColorChangedEventHandler, which also subscribes this window
        /// to its accent and theme events; it is disposed when the dispatcher shuts down.
        /// </summary>
        private GuiSkinInfo m_themeManager;
        /// <summary>
        /// Filled through ref by RetrieveCurrentMEInfo with named entries such as "FW Version",
        /// "MEI Driver Version" and "MEBx Version"; ShowCurrentMEInfo and RetrieveUpdateMeSelection
        /// read the same list afterwards.
        /// </summary>
        private List<MECodeVersion> m_meCodeVersions;
        /// <summary>
        /// Starts as an empty package and is filled in place by RetrieveHotFixPackage; the two
        /// start methods later clone its Consumer or Corporate file info for the current ME type.
        /// </summary>
        private MEHotFixPlatformPackage m_meHotFixPlatformPackage;
        /// <summary>
        /// Created on the first driver update and reused afterwards; while it is busy, OnClosing
        /// refuses to close the window.
        /// </summary>
        private UpdateDriverBackgroundWorker m_updateDriverBackgroundWorker;
        /// <summary>
        /// Created on the first firmware update and reused afterwards; while it is busy, OnClosing
        /// refuses to close the window.
        /// </summary>
        private UpdateFirmwareBackgroundWorker m_updateFirmwareBackgroundWorker;

        public MainWindow()
        {
            // Must run first, because every later step writes to named controls such as
            // newMEVersionBox, appVersionValueTextBlock and the status text block.
            this.InitializeComponent();

            // HasLoaded guards MainWindow_Loaded, so the check sequence runs once even if Loaded
            // is raised again.
            this.HasLoaded = false;
            // AccentColor and AppTheme record what is applied. Starting them at Blue and Light
            // means that InitGuiResource's ChangeSkin(Blue) and ChangeAppTheme(Light) return at
            // once, because both act only on a change.
            this.AccentColor = GuiAccentColors.Blue;
            this.AppTheme = AppThemeTypes.Light;
            this.MEUpdateSelection = MEUpdateSelections.None;
            this.m_cultureManager = null;
            this.m_themeManager = null;
            this.m_meCodeVersions = new List<MECodeVersion>();
            this.m_meHotFixPlatformPackage = new MEHotFixPlatformPackage();
            this.m_updateDriverBackgroundWorker = null;
            this.m_updateFirmwareBackgroundWorker = null;

            // The explicit newline splits the header of the target-version box over two lines.
            this.newMEVersionBox.VersionHeaderTitle = "NEW\nVERSION";

            // The version text and the skin resources are set before the status line and before
            // Loaded is subscribed, so the window is already styled when it is first shown.
            this.ShowAppInformation();
            this.InitGuiResource();

            this.DisplayStatus(Properties.Resources.WarningUpdateMeFirmwareAndDriver);

            // The update checks are deferred to Loaded, so they run after the window exists on
            // screen and the dialogs created with this window can attach to it.
            this.Loaded += new RoutedEventHandler(MainWindow_Loaded);
            // Disposal is tied to dispatcher shutdown rather than to window closing, so a
            // cancelled close never disposes the managers.
            this.Dispatcher.ShutdownStarted += new EventHandler(Dispatcher_ShutdownStarted);
        }

        /// <summary>
        /// Set once by MainWindow_Loaded; the protected setter keeps outside code from resetting
        /// it.
        /// </summary>
        public Boolean HasLoaded { get; protected set; }
        #region
        /// <summary>
        /// CLR wrapper over MotherboardProductTypeProperty, so XAML bindings and the glow-brush
        /// logic share one stored value.
        /// </summary>
        public MotherboardProductTypes MotherboardProductType
        {
            get { return (MotherboardProductTypes)this.GetValue(MotherboardProductTypeProperty); }
            set { this.SetValue(MotherboardProductTypeProperty, value); }
        }
        #endregion
        /// <summary>
        /// The last accent applied by ChangeSkin. ChangeSkin and HandleAccentColorChanged compare
        /// against it to skip repeated work.
        /// </summary>
        public GuiAccentColors AccentColor { get; set; }
        /// <summary>
        /// The last theme applied; ChangeAppTheme sets it before asking ThemeManager for the
        /// change.
        /// </summary>
        public AppThemeTypes AppTheme { get; set; }

        /// <summary>
        /// Set by the load sequence and reset to None on any error or information stop. Apply and
        /// the auto-run timer read it to choose which worker to start.
        /// </summary>
        public MEUpdateSelections MEUpdateSelection { get; set; }

        /// <summary>
        /// Closing is refused while either worker is busy, so Cancel or the title-bar close cannot
        /// interrupt a running driver or firmware update. Both workers start null, so before any
        /// update has run both checks short-circuit and closing proceeds.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if ((this.m_updateDriverBackgroundWorker != null) && this.m_updateDriverBackgroundWorker.IsBusy)
            {
                e.Cancel = true;
            }
            else if ((this.m_updateFirmwareBackgroundWorker != null) && this.m_updateFirmwareBackgroundWorker.IsBusy)
            {
                e.Cancel = true;
            }

            // The base call still runs after e.Cancel is set, so handlers attached to Closing see
            // the cancelled state.
            base.OnClosing(e);
        }
        #region

        /// <summary>
        /// Reads the saved skin choices, then applies the icon, accent, theme and glow in that
        /// order.
        /// </summary>
        private void InitGuiResource()
        {
            GuiAccentColors accentColor = GuiAccentColors.Blue;
            AppThemeTypes appTheme = AppThemeTypes.Light;
            MotherboardProductTypes motherboardProductType = MotherboardProductTypes.NorranoMotherboard;

            // Exceptions while reading are absorbed inside this call, which then returns Blue,
            // Dark and NorranoMotherboard.
            this.InitAccentColorChangedEventHandler(out accentColor, out appTheme, out motherboardProductType);

            this.ChangeWindowIcon(accentColor);
            // ChangeSkin does nothing when the colour equals AccentColor, which is still Blue at
            // this point. A saved Blue would therefore never get its image resources from
            // ChangeSkin, and the ChangeImageResource call below covers that case; for Green,
            // ChangeSkin applies the Green resources itself.
            this.ChangeSkin(accentColor);
            if (accentColor == GuiAccentColors.Blue)
            {
                this.ChangeImageResource(accentColor);
            }

            this.ChangeAppTheme(appTheme);
            // Stored in the dependency property first, and the glow brush is then chosen from the
            // same value.
            this.MotherboardProductType = motherboardProductType;
            this.ChangeAppGlowBrush(motherboardProductType);
        }
        #endregion
        #region

        /// <summary>
        /// Runs the whole check sequence once. Each failing step sets msgType and returns from the
        /// queued delegate, and the finally block maps that message type to button states and a
        /// dialog. Queuing at Normal priority lets the Loaded handler return before any check or
        /// dialog runs.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.HasLoaded == false)
            {
                this.HasLoaded = true;

                Application.Current.Dispatcher.BeginInvoke(
                    DispatcherPriority.Normal,
                    (Action)delegate ()
                    {
                        // None means the flow may continue. Error and Information both end it with
                        // MEUpdateSelection reset to None, Apply disabled and a dialog shown.
                        ShowMessageTypes msgType = ShowMessageTypes.None;

                        MEUpdateSelections newMEUpdateSelection = MEUpdateSelections.None;
                        // Shared by every stop; helper calls overwrite it through their out
                        // parameters with their own error text.
                        String displayText = String.Empty;
                        MEVersionCompareStates newDriverVersionCompareResult = MEVersionCompareStates.None;
                        MEVersionCompareStates newFirmwareVersionCompareResult = MEVersionCompareStates.None;
                        METypes currentMEType = METypes.Unknown;
                        IntelCodeNames currentProcessorCodeName = IntelCodeNames.Unknown;

                        try
                        {
                            #region
                            // Without an installed ME driver there are no versions to read, so the
                            // flow stops with an error dialog and the install-driver text.
                            if (!this.CheckMEDriverInstall())
                            {
                                msgType = ShowMessageTypes.Error;
                                displayText = Properties.Resources.WarningInstallMeDriver;

                                return;
                            }

                            // Unknown comes back for any other processor vendor, for a zero
                            // processor code, or for a code that does not map to a code name.
                            this.RetrieveProcessorCodeName(out currentProcessorCodeName);
                            if (currentProcessorCodeName != IntelCodeNames.Unknown)
                            {
                                MEUpdateSupportTypes currentUpdateSupportType = MEUpdateSupportTypes.NotSupport;
                                // Classifies the processor again from the preference lists; the
                                // order of its checks is in its own summary.
                                this.RetrieveProcessorUpdateType(out currentUpdateSupportType);

                                // Example: a code name on the unsupported list yields NotSupport,
                                // which sets Information with the platform-not-supported text, so
                                // the flow ends with an information dialog rather than an error.
                                switch (currentUpdateSupportType)
                                {
                                    case MEUpdateSupportTypes.Support:
                                        msgType = ShowMessageTypes.None;
                                        break;

                                    case MEUpdateSupportTypes.NoNeedToUpdate:
                                        msgType = ShowMessageTypes.Information;
                                        displayText = Properties.Resources.InformationNotNeedUpdate;
                                        break;

                                    case MEUpdateSupportTypes.NotSupport:
                                        msgType = ShowMessageTypes.Information;
                                        displayText = Properties.Resources.WarningPlatformNotSupport;
                                        break;
                                }
                            }
                            else
                            {
                                // An unrecognised processor is reported as an unsupported
                                // platform, as information and not as an error.
                                msgType = ShowMessageTypes.Information;
                                displayText = Properties.Resources.WarningPlatformNotSupport;
                            }
                            // Any outcome other than Support stops here; the finally block then
                            // disables Apply and shows displayText as information.
                            if (msgType != ShowMessageTypes.None)
                            {
                                return;
                            }

                            // Reads the installed versions and works out the ME type; its error
                            // text is shown when the type stays Unknown.
                            this.RetrieveCurrentMEInfo(ref this.m_meCodeVersions, out currentMEType, out displayText);
                            // The error dialog then shows the text RetrieveCurrentMEInfo returned:
                            // either the missing-tool message or the install-driver message.
                            if (currentMEType == METypes.Unknown)
                            {
                                msgType = ShowMessageTypes.Error;

                                return;
                            }

                            // The installed versions are shown before the hotfix lookup, so they
                            // stay visible even when that lookup fails and the error dialog
                            // appears.
                            this.ShowCurrentMEInfo(this.m_meCodeVersions, currentMEType);
                            // Picks the hotfix package for this processor and ME type; false
                            // stops the flow with an error dialog.
                            if (!this.RetrieveHotFixPackage(currentProcessorCodeName, currentMEType, ref this.m_meHotFixPlatformPackage, out displayText))
                            {
                                // displayText holds the lookup's own message. It is blank when the
                                // package list was empty, and ShowWarningMessageDialog then shows
                                // the generic unknown-error text.
                                msgType = ShowMessageTypes.Error;

                                return;
                            }

                            // Shows the target versions from the Consumer or Corporate section
                            // that matches the current ME type.
                            this.ShowNewMEInfo(currentMEType, this.m_meHotFixPlatformPackage);

                            // Compares the installed versions with the package versions. All three
                            // outputs stay None when either version pair cannot be built, and that
                            // leads to the no-update branch below.
                            this.RetrieveUpdateMeSelection(
                                this.m_meCodeVersions,
                                currentMEType,
                                this.m_meHotFixPlatformPackage,
                                out newMEUpdateSelection,
                                out newDriverVersionCompareResult,
                                out newFirmwareVersionCompareResult);
                            this.MEUpdateSelection = newMEUpdateSelection;
                            // Apply is enabled only for Both and Firmware. For Driver both buttons
                            // follow the else branch, and the driver update can then start only
                            // from the auto-run path or the Both case.
                            this.EnableApplyCancelButton(newMEUpdateSelection);
                            switch (newMEUpdateSelection)
                            {
                                case MEUpdateSelections.Both:
                                case MEUpdateSelections.Driver:
                                case MEUpdateSelections.Firmware:
                                    // The button area is disabled during the two-second wait, so
                                    // no update can be started by hand while the auto-run tick is
                                    // pending; DtAutoRun_Tick enables it again.
                                    this.buttonSubAreaGrid.IsEnabled = false;

                                    // A new timer is created on each run of this branch; the tick
                                    // handler stops it, so it fires once.
                                    DispatcherTimer dtAutoRun = new DispatcherTimer();
                                    dtAutoRun.Tick += new EventHandler(this.DtAutoRun_Tick);
                                    dtAutoRun.Interval = TimeSpan.FromSeconds(2);
                                    dtAutoRun.Start();
                                    break;

                                case MEUpdateSelections.None:
                                    // No update is needed, so the firmware comparison result picks
                                    // the information message. Results that are not handled show
                                    // nothing.
                                    this.ShowInfoMessageDialog(newMEUpdateSelection, newDriverVersionCompareResult, newFirmwareVersionCompareResult);
                                    break;
                            }
                            #endregion
                        }
                        catch (Exception ex)
                        {
                            // Any exception from the checks becomes an error dialog that shows its
                            // Message.
                            msgType = ShowMessageTypes.Error;

                            displayText = ex.Message;
                        }
                        finally
                        {
                            // None matches no case, so the success path adds no dialog and keeps
                            // the button states set above.
                            switch (msgType)
                            {
                                case ShowMessageTypes.Error:
                                    this.MEUpdateSelection = MEUpdateSelections.None;
                                    this.EnableApplyCancelButton(this.MEUpdateSelection);
                                    this.ShowWarningMessageDialog(displayText);
                                    break;

                                case ShowMessageTypes.Information:
                                    this.MEUpdateSelection = MEUpdateSelections.None;
                                    this.EnableApplyCancelButton(this.MEUpdateSelection);
                                    this.ShowInfoMessageDialog(displayText);
                                    break;
                            }
                        }
                    });
            }
        }

        /// <summary>
        /// Fires once, two seconds after load, when an update is pending. It enables the buttons
        /// again first, then acts only if the process command line parses into MEUpdateOptions with
        /// AutoRun set; otherwise the user proceeds with Apply by hand.
        /// </summary>
        private void DtAutoRun_Tick(object sender, EventArgs e)
        {
            DispatcherTimer dt = null;

            dt = sender as DispatcherTimer;
            if (dt == null)
            {
                return;
            }
            dt.Stop();

            this.buttonSubAreaGrid.IsEnabled = true;

            // The whole array, including the executable path in element zero, is handed to the
            // parser as it stands.
            string[] strCommands = Environment.GetCommandLineArgs();
            ParserResult<MEUpdateOptions> parserResult = CommandLine.Parser.Default.ParseArguments<MEUpdateOptions>(strCommands);
            // A parse failure, for example an unknown option, ends the tick quietly and leaves the
            // buttons enabled for manual use.
            if (parserResult.Tag != ParserResultType.Parsed)
            {
                return;
            }
            MEUpdateOptions meUpdateOptions = parserResult.Value;

            // Driver is skipped under AutoRun. Every other selection is raised to
            // Firmware, so after the reboot the firmware step runs even if the
            // driver was the only item that needed an update.
            if (meUpdateOptions.AutoRun)
            {
                if (this.MEUpdateSelection == MEUpdateSelections.Driver)
                {
                    return;
                }

                this.MEUpdateSelection = MEUpdateSelections.Firmware;
                // Going through StartUpdateMeBackgroundWorker also disables Apply and Cancel until
                // the firmware worker completes.
                this.StartUpdateMeBackgroundWorker(MEUpdateSelections.Firmware);
            }
        }
        #endregion
        #region

        /// <summary>
        /// Releases both managers when the dispatcher shuts down; each is checked for null because
        /// either may never have been created.
        /// </summary>
        private void Dispatcher_ShutdownStarted(object sender, EventArgs e)
        {
            if (this.m_cultureManager != null)
            {
                this.m_cultureManager.Dispose();
            }

            if (this.m_themeManager != null)
            {
                this.m_themeManager.Dispose();
            }
        }
        #endregion
        #region

        /// <summary>
        /// Starts the worker for the selection made during load. Apply is enabled only when that
        /// selection is Both or Firmware.
        /// </summary>
        private void applyButton_Click(object sender, RoutedEventArgs e)
        {
            this.StartUpdateMeBackgroundWorker(this.MEUpdateSelection);
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Close goes through OnClosing, which cancels it while an update worker is busy.
            this.Close();
        }
        #endregion
        #region

        /// <summary>
        /// Apply stays disabled for None and for Driver; Cancel always stays
        /// enabled here.
        /// </summary>
        private void EnableApplyCancelButton(MEUpdateSelections newMEUpdateSelection)
        {
            if ((newMEUpdateSelection == MEUpdateSelections.Both) ||
                (newMEUpdateSelection == MEUpdateSelections.Firmware))
            {
                this.EnableApplyButton(true);
            }
            else
            {
                this.applyButton.IsEnabled = false;
                this.cancelButton.IsEnabled = true;
            }
        }
        /// <summary>
        /// Sets both buttons together. The start path disables both, and the completion handlers
        /// enable both again after a failure.
        /// </summary>
        private void EnableApplyButton(Boolean bEnable)
        {
            this.applyButton.IsEnabled = bEnable;
            this.cancelButton.IsEnabled = bEnable;
        }
        #endregion
        #region

        /// <summary>
        /// All three outputs start at None, and each early return leaves them that
        /// way. This happens when no versions were read, or when either version pair cannot be
        /// built.
        /// </summary>
        private void RetrieveUpdateMeSelection(
            List<MECodeVersion> sourceMECodeVersions,
            METypes sourceCurrentMEType,
            MEHotFixPlatformPackage sourceMEHotFixPlatformPackage,
            out MEUpdateSelections pNewMEUpdateSelection,
            out MEVersionCompareStates pNewDriverVersionCompareResult,
            out MEVersionCompareStates pNewFirmwareVersionCompareResult)
        {
            MEVersionPair srcMEVersionPair = null;

            pNewMEUpdateSelection = MEUpdateSelections.None;
            pNewDriverVersionCompareResult = MEVersionCompareStates.None;
            pNewFirmwareVersionCompareResult = MEVersionCompareStates.None;

            if (sourceMECodeVersions.Count == 0)
            {
                return;
            }

            // Turns the named entries into one installed driver and firmware pair; a null result
            // ends the method with all outputs still None.
            MEInfoConverter.To(sourceMECodeVersions, out srcMEVersionPair);
            if (srcMEVersionPair == null)
            {
                return;
            }

            MEVersionPair hotFixVersionPair;
            // The target pair comes from the Consumer or Corporate section of the package, as
            // chosen by the ME type.
            MEHotFixConverter.To(sourceCurrentMEType, sourceMEHotFixPlatformPackage, out hotFixVersionPair);
            if (hotFixVersionPair == null)
            {
                return;
            }

            // Parse sets the selection and both comparison results together; ShowInfoMessageDialog
            // later bases its message on the firmware result.
            MEUpdateSelectionConverter.Parse(
                srcMEVersionPair, 
                hotFixVersionPair, 
                out pNewMEUpdateSelection, 
                out pNewDriverVersionCompareResult, 
                out pNewFirmwareVersionCompareResult);
        }
        #endregion
        #region

        /// <summary>
        /// ME type rule: with no "MEBx Version" entry the board is taken as consumer ME, and
        /// otherwise the type comes from that entry. Unknown is returned only when the
        /// inspection tool is missing or no versions are read.
        /// </summary>
        private void RetrieveCurrentMEInfo(ref List<MECodeVersion> pCurrentMECodeVersions, out METypes pCurrentMEType, out String pErrorText)
        {
            MEInfoInspection meInfoInspection = null;
            Int32 itemIndex = 0;
            METypes newCurrentMEType = METypes.Unknown;

            pCurrentMEType = METypes.Unknown;
            pErrorText = String.Empty;

            // Checked before reading, so a missing inspection tool gives its own message rather
            // than an empty version list.
            meInfoInspection = MEInfoInspection.Instance;
            if ((meInfoInspection == null) || (meInfoInspection.IsSupported == false))
            {
                pErrorText = Properties.Resources.StatusInfoExeNotExist;

                return;
            }

            // Fills the caller's list through ref; in the load flow this is the window's
            // m_meCodeVersions field.
            meInfoInspection.ReadCodeVersion(ref pCurrentMECodeVersions);
            if (pCurrentMECodeVersions.Count == 0)
            {
                // An empty list is reported with the install-driver text, the same message that a
                // missing driver gets.
                pErrorText = Properties.Resources.WarningInstallMeDriver;
                return;
            }

            itemIndex = MEInfoConverter.IndexOf("MEBx Version", pCurrentMECodeVersions);
            if (itemIndex < 0)
            {
                pCurrentMEType = METypes.Consumer;

                return;
            }
            // The entry found by name is handed to the converter, which maps it to an ME type; its
            // result is returned even if the converter yields Unknown.
            MEInfoConverter.To(pCurrentMECodeVersions[itemIndex], out newCurrentMEType);

            pCurrentMEType = newCurrentMEType;
        }
        #endregion
        #region

        /// <summary>
        /// Fills the current-version box. "-" stands for any value not found, and an exception
        /// while filling resets both version texts to "-".
        /// </summary>
        private void ShowCurrentMEInfo(List<MECodeVersion> sourceMECodeVersions, METypes sourceMEType)
        {
            Boolean bResult = false;
            Int32 itemIndex = 0;
            METypes meType = METypes.Unknown;

            // Placeholders are set first, so an empty list or a missing entry shows "-" and never
            // stale text.
            this.currentMEVersionBox.FirmwareVersionText = "-";
            this.currentMEVersionBox.DriverVersionText = "-";

            if (sourceMECodeVersions.Count == 0)
            {
                return;
            }

            try
            {
                // Entries are looked up by exact name; a negative index means the entry is absent
                // and the placeholder stays.
                itemIndex = MEInfoConverter.IndexOf("FW Version", sourceMECodeVersions);
                if (itemIndex >= 0)
                {
                    this.currentMEVersionBox.FirmwareVersionText = sourceMECodeVersions[itemIndex].Value;
                }

                itemIndex = MEInfoConverter.IndexOf("MEI Driver Version", sourceMECodeVersions);
                if (itemIndex >= 0)
                {
                    this.currentMEVersionBox.DriverVersionText = sourceMECodeVersions[itemIndex].Value;
                }

                // A known type is used directly; otherwise it is derived again from "MEBx
                // Version", and when that entry is absent the type stays Unknown.
                if (sourceMEType != METypes.Unknown)
                {
                    this.currentMEVersionBox.METype = sourceMEType;
                }
                else
                {
                    itemIndex = MEInfoConverter.IndexOf("MEBx Version", sourceMECodeVersions);
                    if (itemIndex >= 0)
                    {
                        MEInfoConverter.To(sourceMECodeVersions[itemIndex], out meType);

                        this.currentMEVersionBox.METype = meType;
                    }

                    this.currentMEVersionBox.METype = meType;
                }

                // Reached only when every assignment succeeded; the finally block reads it to
                // decide whether to clear the texts.
                bResult = true;
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                if (bResult == false)
                {
                    this.currentMEVersionBox.FirmwareVersionText = "-";
                    this.currentMEVersionBox.DriverVersionText = "-";
                }
            }
        }
        #endregion
        #region

        /// <summary>
        /// Returns true only when the package list file exists, its list is not empty and
        /// MEHotFixConverter.Copy finds an entry; that copy fills destinationData. An unknown code
        /// name or no matching entry gives the not-need-update text, a missing list file gives its
        /// own warning, and an empty list gives no text.
        /// </summary>
        private Boolean RetrieveHotFixPackage(IntelCodeNames sourceProcessorCodeName, METypes sourceMEType, ref MEHotFixPlatformPackage destinationData, out String pErrorText)
        {
            Boolean bResult = false;

            MEHotFixPlatformPackageListFile meHotFixListFile = null;
            List<MEHotFixPlatformPackage> meHotFixPlatformPackages = null;

            pErrorText = String.Empty;

            if (sourceProcessorCodeName == IntelCodeNames.Unknown)
            {
                pErrorText = Properties.Resources.InformationNotNeedUpdate;

                return bResult;
            }

            meHotFixListFile = MEHotFixPlatformPackageListFile.Instance;
            // The list file is a singleton; its Exists check comes before Read, so a missing file
            // is reported as such rather than as an empty list.
            if (!meHotFixListFile.Exists)
            {
                pErrorText = Properties.Resources.WarningHotFixXmlNotExist;

                return bResult;
            }

            meHotFixPlatformPackages = new List<MEHotFixPlatformPackage>();
            meHotFixListFile.Read(ref meHotFixPlatformPackages);
            // An empty list returns false with blank error text, and the load flow then shows the
            // generic unknown-error warning.
            if (meHotFixPlatformPackages.Count == 0)
            {
                return bResult;
            }

            // Copy receives the code name, the ME type and the full list, and writes into the
            // caller's package in place through ref.
            bResult = MEHotFixConverter.Copy(sourceProcessorCodeName, sourceMEType, meHotFixPlatformPackages, ref destinationData);

            if (!bResult)
            {
                pErrorText = Properties.Resources.InformationNotNeedUpdate;

                return bResult;
            }

            return bResult;
        }

        /// <summary>
        /// Shows the target versions from the package's Consumer or Corporate section. Any other ME
        /// type, or a blank version string, leaves the "-" placeholder.
        /// </summary>
        private void ShowNewMEInfo(METypes sourceMotherboardMEType, MEHotFixPlatformPackage sourceMEHotFixPlatformPackage)
        {
            String firmwareVersion = String.Empty;
            String driverVersion = String.Empty;

            this.newMEVersionBox.FirmwareVersionText = "-";
            this.newMEVersionBox.DriverVersionText = "-";

            if (sourceMotherboardMEType == METypes.Unknown)
            {
                return;
            }

            switch (sourceMotherboardMEType)
            {
                case METypes.Consumer:
                    firmwareVersion = sourceMEHotFixPlatformPackage.Consumer.BinFile.Version;
                    driverVersion = sourceMEHotFixPlatformPackage.Consumer.SetupFile.Version;
                    break;

                case METypes.Corporate:
                    firmwareVersion = sourceMEHotFixPlatformPackage.Corporate.BinFile.Version;
                    driverVersion = sourceMEHotFixPlatformPackage.Corporate.SetupFile.Version;
                    break;
            }

            // A blank or whitespace-only version keeps the placeholder, so the box never shows an
            // empty value.
            if (!String.IsNullOrEmpty(firmwareVersion) && !String.IsNullOrWhiteSpace(firmwareVersion))
            {
                this.newMEVersionBox.FirmwareVersionText = firmwareVersion;
            }
            if (!String.IsNullOrEmpty(driverVersion) && !String.IsNullOrWhiteSpace(driverVersion))
            {
                this.newMEVersionBox.DriverVersionText = driverVersion;
            }
        }
        #endregion
        #region

        /// <summary>
        /// Writes to the status line; blank or whitespace text clears the line rather than showing
        /// spaces.
        /// </summary>
        private void DisplayStatus(String newProgressText)
        {
            if (String.IsNullOrEmpty(newProgressText) || String.IsNullOrWhiteSpace(newProgressText))
            {
                this.updateProcedureStatusTextBlock.Text = String.Empty;

                return;
            }
            // setup procedure status display
            this.updateProcedureStatusTextBlock.Text = newProgressText;
        }
        #endregion
        #region

        /// <summary>
        /// The driver update is chosen for Both and Driver, and Firmware
        /// starts with the firmware worker. Buttons are disabled even when no worker started, for
        /// example on an unknown ME type.
        /// </summary>
        private void StartUpdateMeBackgroundWorker(MEUpdateSelections newMEUpdateSelection)
        {
            switch (newMEUpdateSelection)
            {
                case MEUpdateSelections.Both:
                case MEUpdateSelections.Driver:
                    // The ME type is read back from the current-version box, where
                    // ShowCurrentMEInfo stored it. Both starts with the driver; the firmware then
                    // follows after the reboot through the --AutoRun relaunch.
                    this.StartUpdateDriverBackgroundWorker(this.currentMEVersionBox.METype, this.m_meHotFixPlatformPackage);
                    break;

                case MEUpdateSelections.Firmware:
                    this.StartUpdateFirmwareBackgroundWorker(this.currentMEVersionBox.METype, this.m_meHotFixPlatformPackage);
                    break;
            }
            
            // Runs even when the switch started nothing, for example for None, so both buttons
            // stay off until a completion handler enables them again.
            this.EnableApplyButton(false);
        }
        #endregion
        #region

        /// <summary>
        /// Creates the driver worker once and wires its handlers, then runs it with a clone of the
        /// setup-file info for the ME type. A busy worker, an ME type other than Consumer or
        /// Corporate, or a null clone each return without any change to the status line.
        /// </summary>
        private void StartUpdateDriverBackgroundWorker(METypes currentMEType, MEHotFixPlatformPackage sourceMEHotFixPlatformPackage)
        {
            MEHotFixFileInfo hotFixFileInfo = null;

            String statusText = Properties.Resources.StatusDRVUpdating;

            if (this.m_updateDriverBackgroundWorker == null)
            {
                this.m_updateDriverBackgroundWorker = new UpdateDriverBackgroundWorker();
                this.m_updateDriverBackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(UpdateDriverBackgroundWorker_RunWorkerCompleted);
                this.m_updateDriverBackgroundWorker.ProgressChanged += new ProgressChangedEventHandler(UpdateDriverBackgroundWorker_ProgressChanged);
            }

            // A busy worker is left alone rather than queued, so a second Apply during a running
            // update has no effect.
            if (this.m_updateDriverBackgroundWorker.IsBusy)
            {
                return;
            }

            switch (currentMEType)
            {
                case METypes.Consumer:
                    // The clone, not the package's own object, becomes the worker argument; if
                    // Clone returns something that is not an MEHotFixFileInfo, the as cast yields
                    // null and the method returns.
                    hotFixFileInfo = sourceMEHotFixPlatformPackage.Consumer.SetupFile.Clone() as MEHotFixFileInfo;
                    break;

                case METypes.Corporate:
                    hotFixFileInfo = sourceMEHotFixPlatformPackage.Corporate.SetupFile.Clone() as MEHotFixFileInfo;
                    break;

                default:
                    return;
            }

            if (hotFixFileInfo == null)
            {
                return;
            }
            // setup procedure status display
            this.DisplayStatus(statusText);

            // The file info is passed as the DoWork argument; progress and completion come back
            // through the handlers wired above.
            this.m_updateDriverBackgroundWorker.RunWorkerAsync(hotFixFileInfo);
        }

        /// <summary>
        /// ProgressPercentage goes straight to the progress bar. BackgroundWorker raises this event
        /// on the context that called RunWorkerAsync, here the UI thread.
        /// </summary>
        private void UpdateDriverBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.progressProgressBar.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// After a successful driver install, the tool registers itself with --AutoRun under the
        /// "IntelFWUpdate" key and reboots. A setup that throws, is cancelled or does not succeed
        /// shows the failure instead, and Apply and Cancel are re-enabled so the user can retry
        /// or exit.
        /// </summary>
        private void UpdateDriverBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            string appPath = String.Empty;

            // Result is read last: it throws when the worker failed or was cancelled.
            if ((e.Error != null) || e.Cancelled || (Object.Equals(e.Result, true) == false))
            {
                this.EnableApplyButton(true);
                this.DisplayStatus(Properties.Resources.ErrorDRVUpdateFailure);

                return;
            }

            // The relaunch command points at FendeDor.exe in the working directory, quoted so that
            // a path with spaces stays one argument.
            appPath = Path.Combine(
                WorkingDirectory.GetCurrentDirectory(true),
                "FendeDor.exe");

            AppRunOnce appRunOnce = new AppRunOnce();
            // Example: with a working directory of C:\Tools, the value written is
            // "C:\Tools\FendeDor.exe" --AutoRun, and DtAutoRun_Tick then sees AutoRun after the
            // reboot.
            appRunOnce.Write("IntelFWUpdate", String.Format("\"{0}\" --AutoRun", appPath));

            // The reboot is scheduled for five seconds later; the firmware step happens on the
            // next run.
            this.RebootSystem();
        }
        #endregion
        #region

        /// <summary>
        /// Same pattern as the driver start, but it uses the BinFile of the ME type, its own worker
        /// and the firmware-updating status text.
        /// </summary>
        private void StartUpdateFirmwareBackgroundWorker(METypes currentMEType, MEHotFixPlatformPackage sourceMEHotFixPlatformPackage)
        {
            MEHotFixFileInfo hotFixFileInfo = null;

            String statusText = Properties.Resources.StatusFWUpdating;

            if (this.m_updateFirmwareBackgroundWorker == null)
            {
                this.m_updateFirmwareBackgroundWorker = new UpdateFirmwareBackgroundWorker();
                this.m_updateFirmwareBackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(UpdateFirmwareBackgroundWorker_RunWorkerCompleted);
                this.m_updateFirmwareBackgroundWorker.ProgressChanged += new ProgressChangedEventHandler(UpdateFirmwareBackgroundWorker_ProgressChanged);
            }

            // A busy worker is left alone, so a repeated start request while firmware is being
            // written returns here.
            if (this.m_updateFirmwareBackgroundWorker.IsBusy)
            {
                return;
            }

            switch (currentMEType)
            {
                case METypes.Consumer:
                    hotFixFileInfo = sourceMEHotFixPlatformPackage.Consumer.BinFile.Clone() as MEHotFixFileInfo;
                    break;

                case METypes.Corporate:
                    hotFixFileInfo = sourceMEHotFixPlatformPackage.Corporate.BinFile.Clone() as MEHotFixFileInfo;
                    break;

                default:
                    return;
            }

            if (hotFixFileInfo == null)
            {
                return;
            }
            // setup procedure status display
            this.DisplayStatus(statusText);

            // The bin file info is passed as the DoWork argument; the completion handler reads the
            // worker's ErrorText as well as the result.
            this.m_updateFirmwareBackgroundWorker.RunWorkerAsync(hotFixFileInfo);
        }

        private void UpdateFirmwareBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Uses the same progress bar as the driver worker, since only one update runs at a
            // time from this window.
            this.progressProgressBar.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// Apply and Cancel are re-enabled first, so a failed update lets the user retry or exit.
        /// Any non-blank ErrorText counts as failure, and so does a worker that threw or gave no
        /// true result: the text is shown and no reboot follows.
        /// </summary>
        private void UpdateFirmwareBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            UpdateFirmwareBackgroundWorker updateBackgroundWorker = null;
            String statusText = String.Empty;
            Boolean bFwUpdFail = false;

            this.EnableApplyButton(true);

            updateBackgroundWorker = sender as UpdateFirmwareBackgroundWorker;
            if (updateBackgroundWorker == null)
            {
                return;
            }

            // Blank ErrorText means the worker reported no text. Success then still needs no
            // error, no cancellation and a result equal to true.
            if (String.IsNullOrEmpty(updateBackgroundWorker.ErrorText) || String.IsNullOrWhiteSpace(updateBackgroundWorker.ErrorText))
            {
                statusText = Properties.Resources.StatusFWUpdateComplete;

                // Result is read last: it throws when the worker failed or was cancelled.
                if ((e.Error != null) || e.Cancelled || (Object.Equals(e.Result, true) == false))
                {
                    statusText = Properties.Resources.ErrorFWUpdateFileFailure;

                    bFwUpdFail = true;
                }
            }
            else
            {
                // The worker's own text becomes the status line, so a tool failure message is
                // shown exactly as the worker reported it.
                statusText = updateBackgroundWorker.ErrorText;

                bFwUpdFail = true;
            }
            this.DisplayStatus(statusText);

            // Only a clean run reboots; on failure the buttons, enabled above, stay available.
            if (bFwUpdFail == false)
            {
                this.RebootSystem();
            }
        }
        #endregion
        #region

        /// <summary>
        /// Disables both buttons and starts a five-second timer, so the status text stays visible
        /// for that long before DtReboot_Tick reboots the machine.
        /// </summary>
        private void RebootSystem()
        {
            this.EnableApplyButton(false);

            DispatcherTimer dtReboot = new DispatcherTimer();
            dtReboot.Tick += new EventHandler(this.DtReboot_Tick);
            dtReboot.Interval = TimeSpan.FromSeconds(5);
            dtReboot.Start();
        }

        /// <summary>
        /// Stops the timer so it fires once, then asks ComputerControl for the reboot; what the
        /// argument true selects is decided by ComputerControl.
        /// </summary>
        private void DtReboot_Tick(object sender, EventArgs e)
        {
            DispatcherTimer dt = null;

            dt = sender as DispatcherTimer;
            if (dt == null)
            {
                return;
            }
            dt.Stop();

            ComputerControl computerControl = new ComputerControl();
            computerControl.Reboot(true);
        }
        #endregion
        #region
        #region

        /// <summary>
        /// The version shown comes from a new AppPreferences object, not from the Instance used by
        /// RetrieveProcessorUpdateType.
        /// </summary>
        private void ShowAppInformation()
        {
            AppPreferences appPreferences = null;

            appPreferences = new AppPreferences();
            this.appVersionValueTextBlock.Text = appPreferences.Version;
        }
        #endregion
        #region

        /// <summary>
        /// Blank text is replaced by the generic unknown-error message, so an error stop always
        /// shows a dialog, unlike the information dialog, which skips blank text.
        /// </summary>
        private void ShowWarningMessageDialog(String newMessage)
        {
            String displayMessage = String.Empty;

            if (String.IsNullOrEmpty(newMessage) || String.IsNullOrWhiteSpace(newMessage))
            {
                displayMessage = Properties.Resources.ErrorUnknown;
            }
            else
            {
                displayMessage = newMessage;
            }

            AsyncMessageDialogManager messageDialogManager = new AsyncMessageDialogManager(this);
            messageDialogManager.Show(Properties.Resources.TitleWarning, displayMessage);
        }

        /// <summary>
        /// Shows a dialog only for None. Note that a firmware result of Same is shown
        /// with the not-vulnerable message; results not handled by the switch show nothing.
        /// </summary>
        private void ShowInfoMessageDialog(MEUpdateSelections sourceMEUpdateSelection, MEVersionCompareStates sourceDriverVersionCompareResult, MEVersionCompareStates sourceFirmwareVersionCompareResult)
        {
            String displayMessage = String.Empty;

            if (sourceMEUpdateSelection != MEUpdateSelections.None)
            {
                return;
            }
            // Example: a firmware result of Same gives the not-vulnerable text, while
            // MarjorVersionNewerThan or MajorVersionOlderThan give the not-need-update text; any
            // other result leaves displayMessage empty and no dialog appears.
            switch (sourceFirmwareVersionCompareResult)
            {
                case MEVersionCompareStates.Same:
                    displayMessage = Properties.Resources.InformationSystemNotVulnerable;
                    break;

                case MEVersionCompareStates.MarjorVersionNewerThan:
                case MEVersionCompareStates.MajorVersionOlderThan:
                    displayMessage = Properties.Resources.InformationNotNeedUpdate;
                    break;
            }
            if (String.IsNullOrEmpty(displayMessage) || String.IsNullOrWhiteSpace(displayMessage))
            {
                return;
            }

            this.ShowInfoMessageDialog(displayMessage);
        }

        /// <summary>
        /// Blank text shows nothing, so an information stop with empty displayText produces no
        /// dialog.
        /// </summary>
        private void ShowInfoMessageDialog(String newMessage)
        {
            if (String.IsNullOrEmpty(newMessage) || String.IsNullOrWhiteSpace(newMessage))
            {
                return;
            }

            AsyncMessageDialogManager messageDialogManager = new AsyncMessageDialogManager(this);
            messageDialogManager.Show(Properties.Resources.TitleInformation, newMessage);
        }
        #endregion
        #region

        /// <summary>
        /// True when MEDriverInformation reports the driver present; the load flow stops first when
        /// this is false.
        /// </summary>
        private Boolean CheckMEDriverInstall()
        {
            MEDriverInformation meDriverInformation = null;

            meDriverInformation = new MEDriverInformation();

            return meDriverInformation.IsExist();
        }
        #endregion
        #region

        /// <summary>
        /// Vendor and code come from ProcessorInterpretor. A different vendor or a zero code leaves
        /// Unknown without IntelCPUParser being consulted.
        /// </summary>
        private void RetrieveProcessorCodeName(out IntelCodeNames pCurrentProcessorCodeName)
        {
            ProcessorVendors processorVendor = ProcessorVendors.Unknown;
            UInt32 processorCode = 0;

            pCurrentProcessorCodeName = IntelCodeNames.Unknown;

            ProcessorInterpretor.GetManufacturer(out processorVendor, out processorCode);
            if ((processorVendor != ProcessorVendors.Intel) || (processorCode == 0))
            {
                return;
            }

            IntelCPUParser.ToCodeName(processorCode, out pCurrentProcessorCodeName);
        }
        #endregion
        #region

        /// <summary>
        /// The default is NoNeedToUpdate, used when preferences are missing or the support list is
        /// empty. The unsupported list is checked before the support list, so a code name on both
        /// lists counts as NotSupport.
        /// </summary>
        private void RetrieveProcessorUpdateType(out MEUpdateSupportTypes pNewMEUpdateSupportType)
        {
            AppPreferences appPreferences = null;
            ProcessorVendors processorVendor = ProcessorVendors.Unknown;
            UInt32 processorCode = 0;
            IntelCodeNames processorCodeName = IntelCodeNames.Unknown;
            Int32 supportedCpuCount = 0;
            Int32 unsupportedCpuCount = 0;

            pNewMEUpdateSupportType = MEUpdateSupportTypes.NoNeedToUpdate;

            appPreferences = AppPreferences.Instance;
            if (appPreferences == null)
            {
                return;
            }

            // An empty support list returns NoNeedToUpdate before the unsupported list is looked
            // at.
            supportedCpuCount = appPreferences.ProcessorSupportList.Count;
            if (supportedCpuCount == 0)
            {
                return;
            }

            unsupportedCpuCount = appPreferences.ProcessorUnsupportedList.Count;
            if ((supportedCpuCount == 0) && (unsupportedCpuCount == 0))
            {
                return;
            }


            // The processor is read again rather than reusing RetrieveProcessorCodeName's result;
            // here a different vendor or a zero code gives NotSupport, not NoNeedToUpdate.
            ProcessorInterpretor.GetManufacturer(out processorVendor, out processorCode);
            if ((processorVendor != ProcessorVendors.Intel) || (processorCode == 0))
            {
                pNewMEUpdateSupportType = MEUpdateSupportTypes.NotSupport;

                return;
            }

            IntelCPUParser.ToCodeName(processorCode, out processorCodeName);
            if (processorCodeName == IntelCodeNames.Unknown)
            {
                pNewMEUpdateSupportType = MEUpdateSupportTypes.NoNeedToUpdate;

                return;
            }

            // Example: a code name only on the support list passes this check and gets Support
            // below, while one on neither list falls through to NoNeedToUpdate.
            if (MEUpdateRule.IsProcessorUnsupported(appPreferences.ProcessorUnsupportedList, processorCodeName))
            {
                pNewMEUpdateSupportType = MEUpdateSupportTypes.NotSupport;

                return;
            }
            if (MEUpdateRule.IsProcessorSupport(appPreferences.ProcessorSupportList, processorCodeName))
            {
                pNewMEUpdateSupportType = MEUpdateSupportTypes.Support;

                return;
            }

            pNewMEUpdateSupportType = MEUpdateSupportTypes.NoNeedToUpdate;
        }
        #endregion
        #region

        /// <summary>
        /// Writes a sample preferences file, AppInfoTest.xml, to the working directory, with a
        /// header, a version and the two processor lists.
        /// </summary>
        private void GenerateAppInfoXmlFile()
        {
            AppInformation appInformation = null;
            String baseDirectory = String.Empty;

            AppInformationFile appInformationFile = new AppInformationFile();

            baseDirectory = WorkingDirectory.GetCurrentDirectory(true);
            appInformationFile.FilePath = Path.Combine(baseDirectory, "AppInfoTest.xml");

            appInformation = new AppInformation();
            appInformation.Header = "Norrano Intel ME Critical FW Update";
            appInformation.Version = "B17.1218.1";

            // These are the same two list kinds that AppPreferences exposes as
            // ProcessorSupportList and ProcessorUnsupportedList.
            appInformation.ProcessorSupportList.Add(IntelCodeNames.KabyLm);
            appInformation.ProcessorSupportList.Add(IntelCodeNames.CofffeeLakeU);
            appInformation.ProcessorSupportList.Add(IntelCodeNames.CofffeeLakeH);

            appInformation.ProcessorUnsupportedList.Add(IntelCodeNames.SkyLakeX);
            appInformation.ProcessorUnsupportedList.Add(IntelCodeNames.KabyLakeX);

            appInformationFile.Write(appInformation);
        }

        /// <summary>
        /// Writes a single package to MeHotFix.xml with setup and bin entries for both ME types.
        /// Each entry pairs a relative path with the version string that ShowNewMEInfo displays.
        /// </summary>
        private void GenerateMeHotFixXmlFile()
        {
            MEHotFixPlatformPackage meHotFix = null;
            String baseDirectory = String.Empty;

            GenericConfigurationFile<MEHotFixPlatformPackage> hotfixFile = new GenericConfigurationFile<MEHotFixPlatformPackage>();

            baseDirectory = WorkingDirectory.GetCurrentDirectory(true);

            hotfixFile.FilePath = Path.Combine(baseDirectory, "MeHotFix.xml");

            meHotFix = new MEHotFixPlatformPackage();

            meHotFix.Consumer.SetupFile.Path = @"HotFix\consumer\SetupME.exe";
            meHotFix.Consumer.SetupFile.Version = "11.7.0.1045";

            meHotFix.Consumer.BinFile.Path = @"HotFix\consumer\ME_11.8_Consumer_D0_H_Production";
            meHotFix.Consumer.BinFile.Version = "11.8.50.3425";

            meHotFix.Corporate.SetupFile.Path = @"HotFix\corporate\SetupME.exe";
            meHotFix.Corporate.SetupFile.Version = "11.7.0.1045";

            meHotFix.Corporate.BinFile.Path = @"HotFix\consumer\ME_11.8_Corporate_D0_H_Production.bin";
            meHotFix.Corporate.BinFile.Version = "11.8.50.3425";

            hotfixFile.Write(meHotFix);
        }

        /// <summary>
        /// Writes a list of packages to MeHotFixs.xml, each with its own processor support list;
        /// MEHotFixConverter.Copy searches a list of this shape.
        /// </summary>
        private void GenerateMeHotFixListXmlFile()
        {
            List<MEHotFixPlatformPackage> meHotFixPlatformPackages = null;
            MEHotFixPlatformPackage meHotFix = null;
            MEHotFixPlatformPackage meHotFix2 = null;
            String baseDirectory = String.Empty;

            GenericConfigurationFile<List<MEHotFixPlatformPackage>> hotfixListFile = new GenericConfigurationFile<List<MEHotFixPlatformPackage>>();

            baseDirectory = WorkingDirectory.GetCurrentDirectory(true);

            hotfixListFile.FilePath = Path.Combine(baseDirectory, "MeHotFixs.xml");

            meHotFixPlatformPackages = new List<MEHotFixPlatformPackage>();

            meHotFix = new MEHotFixPlatformPackage();
            meHotFix.ProcessorSupportList.Add(IntelCodeNames.KabyLm);
            meHotFix.ProcessorSupportList.Add(IntelCodeNames.CofffeeLakeU);
            meHotFix.ProcessorSupportList.Add(IntelCodeNames.CofffeeLakeH);
            meHotFix.Consumer.SetupFile.Path = @"HotFix\200\consumer\SetupME.exe";
            meHotFix.Consumer.SetupFile.Version = "11.7.0.1045";

            meHotFix.Consumer.BinFile.Path = @"HotFix\200\consumer\ME_11.8_Consumer_D0_H_Production.bin";
            meHotFix.Consumer.BinFile.Version = "11.8.50.3425";

            meHotFix.Corporate.SetupFile.Path = @"HotFix\200\corporate\SetupME.exe";
            meHotFix.Corporate.SetupFile.Version = "11.7.0.1045";

            meHotFix.Corporate.BinFile.Path = @"HotFix\200\consumer\ME_11.8_Corporate_D0_H_Production.bin";
            meHotFix.Corporate.BinFile.Version = "11.8.50.3425";

            meHotFixPlatformPackages.Add(meHotFix);

            // The second package sets only Consumer entries; its Corporate section stays as the
            // MEHotFixPlatformPackage constructor left it.
            meHotFix2 = new MEHotFixPlatformPackage();
            meHotFix2.ProcessorSupportList.Add(IntelCodeNames.SkyLakeX);
            meHotFix2.ProcessorSupportList.Add(IntelCodeNames.KabyLakeX);
            meHotFix2.Consumer.SetupFile.Path = @"HotFix\x299\consumer\SetupME.exe";
            meHotFix2.Consumer.SetupFile.Version = "11.7.0.1065";

            meHotFix2.Consumer.BinFile.Path = @"HotFix\x299\consumer\ME_11.11_Consumer_D0_H_BSF_Production.bin";
            meHotFix2.Consumer.BinFile.Version = "11.11.50.1436";

            meHotFixPlatformPackages.Add(meHotFix2);

            hotfixListFile.Write(meHotFixPlatformPackages);
        }

        /// <summary>
        /// Feeds sample tool output lines to MEFirmwareConverter one by one: the header, plain
        /// lines, percentage brackets, COMPLETE and the success line. Each call overwrites
        /// progressValue.
        /// </summary>
        private void TestParseFwUpdateText()
        {
            Int32 progressValue = 0;

            MEFirmwareConverter.GetFirmwareUpdateProgressValue("Intel(R) Firmware Update Utility Version: 11.8.50.3425", out progressValue);
            MEFirmwareConverter.GetFirmwareUpdateProgressValue(@"Communication Mode: MEI", out progressValue);
            MEFirmwareConverter.GetFirmwareUpdateProgressValue(@"Sending the update image to FW for verification:  [   0 % ]", out progressValue);
            MEFirmwareConverter.GetFirmwareUpdateProgressValue(@"Sending the update image to FW for verification:  [COMPLETE]", out progressValue);
            MEFirmwareConverter.GetFirmwareUpdateProgressValue(@"FW Update:  [  0 % ]", out progressValue);
            MEFirmwareConverter.GetFirmwareUpdateProgressValue(@"FW Update:  [ 5% (-)]", out progressValue);
            MEFirmwareConverter.GetFirmwareUpdateProgressValue(@"FW Update:  [ 6% (-)]", out progressValue);
            MEFirmwareConverter.GetFirmwareUpdateProgressValue(@"FW Update:  [ 8% (-)]", out progressValue);
            MEFirmwareConverter.GetFirmwareUpdateProgressValue(@"FW Update:  [ 99% (-)]", out progressValue);
            MEFirmwareConverter.GetFirmwareUpdateProgressValue(@"FW Update:  [ 100% (-)]", out progressValue);
            MEFirmwareConverter.GetFirmwareUpdateProgressValue(@"FW Update is completed successfully.", out progressValue);
        }
        #endregion
        #region

        /// <summary>
        /// Outputs default to Blue, Light and NorranoMotherboard. If reading the skin throws, the
        /// fallback theme is Dark, not Light. The manager is created once and disposed of at
        /// dispatcher shutdown.
        /// </summary>
        private void InitAccentColorChangedEventHandler(out GuiAccentColors pAccentColor, out AppThemeTypes pAppTheme, out MotherboardProductTypes pMotherboardProductType)
        {
            pAccentColor = GuiAccentColors.Blue;
            pAppTheme = AppThemeTypes.Light;
            pMotherboardProductType = MotherboardProductTypes.NorranoMotherboard;

            try
            {
                // Created only once even if this runs again, so the two event handlers are never
                // subscribed twice.
                if (this.m_themeManager == null)
                {
                    this.m_themeManager = new GuiSkinInfo();
                    this.m_themeManager.GuiAccentColorChanged += new GuiAccentColorChangedEventHandler(this.HandleAccentColorChanged);
                    this.m_themeManager.GuiAppThemeChanged += new GuiAppThemeChangedEventHandler(this.HandleGuiAppThemeChanged);
                }
                this.m_themeManager.GetColor(out pAccentColor);
                this.m_themeManager.GetAppTheme(out pAppTheme);
                this.m_themeManager.GetMotherboardType(out pMotherboardProductType);
            }
            catch (Exception ex)
            {
                // Logs the exception and falls back to fixed values, with Dark as the theme.
                DebugConsole.WriteLine(ex, EventLogEntryType.Error);

                pAccentColor = GuiAccentColors.Blue;
                pAppTheme = AppThemeTypes.Dark;
                pMotherboardProductType = MotherboardProductTypes.NorranoMotherboard;
            }
        }

        /// <summary>
        /// Maps the accent to a resource key by name, with any unlisted value falling back to Blue,
        /// and applies that key to the application.
        /// </summary>
        private void ChangeImageResource(GuiAccentColors newAccentColor)
        {
            string resourceKeyName;

            switch (newAccentColor)
            {
                case GuiAccentColors.Green:
                    resourceKeyName = "Green";
                    break;

                case GuiAccentColors.Orange:
                    resourceKeyName = "Orange";
                    break;

                case GuiAccentColors.Red:
                    resourceKeyName = "Red";
                    break;

                case GuiAccentColors.Blue:
                default:
                    resourceKeyName = "Blue";
                    break;
            }

            ResourcesManager.ApplyResource(Application.Current, resourceKeyName);
        }

        /// <summary>
        /// Resets to Blue. Since ChangeSkin(Blue) returns at once when Blue is already the accent,
        /// only the icon changes in that case.
        /// </summary>
        private void ChangeSkin()
        {
            this.ChangeSkin(GuiAccentColors.Blue);
            this.ChangeWindowIcon(GuiAccentColors.Blue);
        }

        /// <summary>
        /// Applies an accent through MahApps ThemeManager and the app's own resources. It returns
        /// early when the accent equals AccentColor, and again when the found accent's name equals
        /// the current colour name case-insensitively. Example: going from Blue to Red, the Red
        /// accent is found, the names differ, the app style changes with the current theme kept,
        /// AccentColor becomes Red and the Red resources are applied.
        /// </summary>
        private void ChangeSkin(GuiAccentColors newAccentColor)
        {
            string resourceKeyName;
            GuiAccentColors newMetroAccentColor = GuiAccentColors.Blue;

            if (this.AccentColor == newAccentColor)
            {
                return;
            }
            newMetroAccentColor = newAccentColor;

            switch (newAccentColor)
            {
                case GuiAccentColors.Green:
                    resourceKeyName = "Green";
                    break;

                case GuiAccentColors.Orange:
                    resourceKeyName = "Orange";
                    break;

                case GuiAccentColors.Red:
                    resourceKeyName = "Red";
                    break;

                case GuiAccentColors.Blue:
                default:
                    resourceKeyName = "Blue";
                    // Blue and any unlisted value both map to the Blue key and the Blue accent.
                    newMetroAccentColor = GuiAccentColors.Blue;
                    break;
            }

            try
            {
                Accent resourceAccent = null;
                // Matches ThemeManager's accents by name, case-insensitively, against the key
                // chosen above.
                foreach (var item in ThemeManager.Accents)
                {
                    if (String.Compare(item.Name, resourceKeyName, true, CultureInfo.InvariantCulture) == 0)
                    {
                        resourceAccent = item;

                        break;
                    }
                }

                String colorText = this.AccentColor.ToString();
                String accentText = resourceAccent.Name;
                if (String.Compare(colorText, accentText, true, CultureInfo.InvariantCulture) == 0)
                {
                    return;
                }

                var appStyle = ThemeManager.DetectAppStyle(Application.Current);
                var metroAccent = ThemeManager.GetAccent(resourceKeyName);
                // appStyle.Item1 is the current app theme, so it is kept while only the accent
                // changes.
                ThemeManager.ChangeAppStyle(Application.Current, metroAccent, appStyle.Item1);

                // AccentColor is updated only after the style change returns, so an exception
                // leaves the old value and a later call can try again.
                this.AccentColor = newMetroAccentColor;

                ResourcesManager.ApplyResource(Application.Current, resourceKeyName);
            }
            catch (Exception ex)
            {
                // Failures go to the console only; the window keeps its previous accent.
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Builds a pack URI from the accent name. For example, Red loads /Images/Red/app.ico, and
        /// any other value uses the Blue icon.
        /// </summary>
        private void ChangeWindowIcon(GuiAccentColors newAccentColor)
        {
            Uri uriIconSource;

            switch (newAccentColor)
            {
                case GuiAccentColors.Blue:
                case GuiAccentColors.Orange:
                case GuiAccentColors.Green:
                case GuiAccentColors.Red:
                    uriIconSource = new Uri(String.Format("pack://application:,,,/Images/{0}/app.ico", newAccentColor.ToString()), UriKind.RelativeOrAbsolute);
                    break;

                default:
                    uriIconSource = new Uri("pack://application:,,,/Images/Blue/app.ico", UriKind.RelativeOrAbsolute);
                    break;
            }

            this.Icon = BitmapFrame.Create(uriIconSource);
        }

        /// <summary>
        /// Skips when the theme is unchanged; otherwise it records the new theme and asks
        /// ThemeManager for the theme named like the enum value.
        /// </summary>
        private void ChangeAppTheme(AppThemeTypes newAppTheme)
        {
            if (this.AppTheme == newAppTheme)
            {
                return;
            }

            try
            {
                String appThemeString = newAppTheme.ToString();
                if (String.IsNullOrEmpty(appThemeString))
                {
                    return;
                }
                // AppTheme is set before the ThemeManager calls, so after an exception it already
                // holds the new value, and a repeat request for that value is skipped.
                this.AppTheme = newAppTheme;

                var appStyle = ThemeManager.DetectAppStyle(Application.Current);
                var metroAppTheme = ThemeManager.GetAppTheme(appThemeString);
                // appStyle.Item2 is the current accent, so it is kept while only the theme
                // changes.
                ThemeManager.ChangeAppStyle(Application.Current, appStyle.Item2, metroAppTheme);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        #endregion
        #region

        /// <summary>
        /// Copies the new colour, then queues the work on the application dispatcher. The
        /// comparison with AccentColor runs there, so it sees the value current at that moment, and
        /// ChangeSkin then ChangeWindowIcon follow through Dispatcher.Invoke.
        /// </summary>
        private void HandleAccentColorChanged(object sender, GuiAccentColorChangedEventArgs e)
        {
            GuiAccentColors newAccentColor = GuiAccentColors.Blue;

            newAccentColor = e.AccentColor;
            Application.Current.Dispatcher.BeginInvoke(
                DispatcherPriority.Normal,
                (Action)delegate ()
                {
                    try
                    {
                        if (this.AccentColor == newAccentColor)
                        {
                            return;
                        }

                        // Dispatcher.Invoke called from inside a delegate already running on that
                        // dispatcher runs the call directly, so the skin changes before the icon.
                        this.Dispatcher.Invoke(new AppAccentColorChangedEventHandler(this.ChangeSkin), newAccentColor);
                        this.Dispatcher.Invoke(new AppAccentColorChangedEventHandler(this.ChangeWindowIcon), newAccentColor);
                    }
                    catch (Exception ex)
                    {
                        DebugConsole.WriteLine(ex, EventLogEntryType.Error);
                    }
                });
        }

        /// <summary>
        /// Subscribed beside the accent handler; it marshals theme changes to the UI thread in the
        /// same way as accent changes.
        /// </summary>
        private void HandleGuiAppThemeChanged(object sender, GuiAppThemeChangedEventArgs e)
        {
            AppThemeTypes newAppTheme = AppThemeTypes.Dark;

            newAppTheme = e.AppTheme;
            Application.Current.Dispatcher.BeginInvoke(
                DispatcherPriority.Normal,
                (Action)delegate ()
                {
                    try
                    {
                        // Compared on the dispatcher thread, so several queued changes to the same
                        // theme apply only the first.
                        if (this.AppTheme == newAppTheme)
                        {
                            return;
                        }

                        this.Dispatcher.Invoke(new AppThemeChangedEventHandler(this.ChangeAppTheme), newAppTheme);
                    }
                    catch (Exception ex)
                    {
                        DebugConsole.WriteLine(ex, EventLogEntryType.Error);
                    }
                });
        }

        /// <summary>
        /// Only NorranoMotherboard sets a glow brush; for other product types the window keeps its
        /// existing glow.
        /// </summary>
        private void ChangeAppGlowBrush(MotherboardProductTypes newMotherboardProductType)
        {
            Brush newGlowBrush = null;

            switch (newMotherboardProductType)
            {
                case MotherboardProductTypes.NorranoMotherboard:
                    // The same brush is used for the active and the inactive glow, so the border
                    // colour does not change with focus.
                    newGlowBrush = AppColorThemeFinder.FindWindowGlowBrush(this, newMotherboardProductType, true);
                    this.GlowBrush = newGlowBrush;
                    this.NonActiveGlowBrush = newGlowBrush;
                    break;
            }
        }
        #endregion
        #endregion
    }
}
