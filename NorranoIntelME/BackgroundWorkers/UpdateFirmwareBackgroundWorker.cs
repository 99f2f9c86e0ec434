/*
 * Runs a firmware update through MEFirmwareUpdateUtility on a background thread, reporting
 * progress parsed from the tool's output and gathering its error text. DoWork resolves the
 * argument's path and checks the file and the tool. It hooks the utility's Exited,
 * ErrorDataReceived and OutputDataReceived events, starts the update, then sleeps in one-second
 * steps until Exited sets UpdateCompleted. Finally it waits for the process whose id the utility
 * returned. UpdateCompleted and ErrorText are shared between DoWork and the event handlers and
 * reset at each run, and failure messages go out as the user state of ReportProgress(100).
 */
using System;
using System.ComponentModel;
using System.IO;
using Norrano.SystemManagement;
using System.Diagnostics;
using System.Threading;

// handling fwupdmgr.dll method
using System.Security;


using Norrano.IntelME.HotFix;
namespace Norrano.IntelME.BackgroundWorkers
{
    public class UpdateFirmwareBackgroundWorker
        : BackgroundWorker
    {
        // ctor
        public UpdateFirmwareBackgroundWorker()
        {
            this.UpdateCompleted = false;
            this.ErrorStatus = false;
            this.ErrorText = string.Empty;

            this.WorkerSupportsCancellation = true;
            this.WorkerReportsProgress = true;

            this.DoWork += new System.ComponentModel.DoWorkEventHandler(this.UpdateFirmwareBackgroundWorker_DoWork);
        }

        /// <summary>
        /// Set true only by FwUpdMgr_Exited; DoWork's wait loop polls it once a second.
        /// </summary>
        public bool UpdateCompleted { get; set; }
        public bool ErrorStatus { get; set; }
        /// <summary>
        /// Collects error text from the tool's output lines and its error stream, appended with no
        /// separator, so "A" then "B" gives "AB".
        /// </summary>
        public string ErrorText { get; set; }
        private void UpdateFirmwareBackgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            MEHotFixFileInfo _targetData = null;
            string _targetFilePath = string.Empty;

            MEFirmwareUpdateUtility _meFirmwareUpdateManagementAccess = null;
            int _firmwareUpdateProcessIdentifier = 0;

            // Cleared at each run, so a worker run again doesn't carry the last run's flag and
            // leave the wait loop at once.
            this.UpdateCompleted = false;
            this.ErrorStatus = false;
            this.ErrorText = string.Empty;

            // Early returns here leave Result null, unlike the failures below, which set false and
            // report a message.
            if ((sender is BackgroundWorker) == false)
            {
                return;
            }

            _targetData = (MEHotFixFileInfo)e.Argument;
            if (_targetData == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(_targetData.Path) || string.IsNullOrWhiteSpace(_targetData.Path))
            {
                return;
            }

            // An absolute Path is kept by Path.Combine as it stands.
            _targetFilePath = Path.Combine(WorkingDirectory.GetCurrentDirectory(true), _targetData.Path);
            if (File.Exists(_targetFilePath) == false)
            {
                e.Result = false;

                // report error message
                this.ErrorText = "The ME Firmware file does not exist.";
                // The message travels as the UserState of a 100 percent report, so a
                // ProgressChanged handler must read it from there.
                this.ReportProgress(100, this.ErrorText);
                return;
            }

            // call fw update manager
            _meFirmwareUpdateManagementAccess = new MEFirmwareUpdateUtility();
            if (_meFirmwareUpdateManagementAccess == null || _meFirmwareUpdateManagementAccess.IsSupported == false)
            {
                e.Result = false;

                // report error message
                {
                    this.ErrorText = "FWUpdLcl.exe or FWUpdLcl64.exe does not exist.";
                    this.ReportProgress(100, this.ErrorText);
                }

                return;
            }

            // handle event for fwupdatemanagement
            _meFirmwareUpdateManagementAccess.Exited += new EventHandler(FwUpdMgr_Exited);
            _meFirmwareUpdateManagementAccess.ErrorDataReceived += new DataReceivedEventHandler(FwUpdMgr_ErrorDataReceived);
            _meFirmwareUpdateManagementAccess.OutputDataReceived += new DataReceivedEventHandler(FwUpdMgr_OutputDataReceived);

            // The out parameter returns the process id that WaitProcessForEnd waits on after the
            // exit event.
            if (_meFirmwareUpdateManagementAccess.UpdateFirmware(_targetFilePath, true, true, out _firmwareUpdateProcessIdentifier) == false)
            {
                e.Result = false;

                // Any error text gathered so far is dropped, so this failure reports an empty
                // message.
                this.ErrorText = string.Empty;

                // report error message
                this.ReportProgress(100, ErrorText);
                return;
            }

            // wait process exited
            while (true)
            {
                if (this.UpdateCompleted == true)
                {
                    e.Result = true;
                    break;
                }

                Thread.Sleep(TimeSpan.FromSeconds(1));
            }

            // wait process id exit
            WaitProcessForEnd(_firmwareUpdateProcessIdentifier);
            
        }

        #region Event
        /// <summary>
        /// Each output line is first checked by MEConverterBase.GetErrorText, and a line with error
        /// text is appended to ErrorText. Any other non-blank line goes to
        /// MEFirmwareConverter.GetFirmwareUpdateProgressValue, and only percentages it parses are
        /// reported. This runs on whatever thread the utility raises the event from, not the DoWork
        /// thread.
        /// </summary>
        private void FwUpdMgr_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            string _errorText = string.Empty;
            int _progressPercentageValue = 0;

            if (e.Data == null)
            {
                return;
            }

            MEConverterBase.GetErrorText(e.Data, out _errorText);

            if (string.IsNullOrEmpty(_errorText) || string.IsNullOrWhiteSpace(_errorText))
            {
                if ((string.IsNullOrEmpty(e.Data) || string.IsNullOrWhiteSpace(e.Data)) == false)
                {
                    if (MEFirmwareConverter.GetFirmwareUpdateProgressValue(e.Data, out _progressPercentageValue) == true)
                    {
                        // for fw update
                        this.ReportProgress(_progressPercentageValue);
                    }
                }
            }
            else
            {
                if (string.IsNullOrEmpty(this.ErrorText))
                {
                    this.ErrorText = _errorText;
                }
                else
                {
                    this.ErrorText += _errorText;
                }
            }
        }

        /// <summary>
        /// Every non-null line of the error stream is appended to ErrorText as it is and also
        /// echoed to the console.
        /// </summary>
        private void FwUpdMgr_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (e.Data == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(this.ErrorText))
            {
                this.ErrorText = e.Data;
            }
            else
            {
                this.ErrorText += e.Data;
            }

            Console.WriteLine(string.Format("ErrorData: {0}", e.Data));

        }

        /// <summary>
        /// Only this handler ends DoWork's wait loop.
        /// </summary>
        private void FwUpdMgr_Exited(object sender, EventArgs e)
        {
            this.UpdateCompleted = true;
        }

        /// <summary>
        /// True when Process.GetProcessById finds a running process with the id. An id of 0 gives
        /// false without a lookup, and any exception, such as the ArgumentException for an id with
        /// no process, also gives false.
        /// </summary>
        private bool CheckProcessExist(int targetProcessId)
        {
            // check pid
            bool result = false;

            if (targetProcessId == 0)
            {
                return result;
            }

            try
            {
                Process.GetProcessById(targetProcessId);
                result = true;
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Blocks with no time limit until the process with the id exits. An id of 0 or less does
        /// no wait, and an id with no running process, which makes GetProcessById throw, is only
        /// logged. Either way it then sleeps two seconds.
        /// </summary>
        private void WaitProcessForEnd(int targetProcessId)
        {

            try
            {
                if (targetProcessId > 0)
                {
                    Process _targetProcess = Process.GetProcessById(targetProcessId);

                    Console.WriteLine(string.Format("PID#{0} is exist", targetProcessId));
                    _targetProcess.WaitForExit();
                }
            }
            catch
            {
                Console.WriteLine(string.Format("PID#{0} is not exist(exception)", targetProcessId));

            }

            Thread.Sleep(TimeSpan.FromSeconds(2));  //  wait for reboot        
            
        }


        #endregion
    }
}
