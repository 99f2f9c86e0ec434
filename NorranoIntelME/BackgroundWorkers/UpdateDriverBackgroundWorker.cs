/*
 * Runs a setup program from the hot-fix data on a background thread and reports how it went. The
 * caller passes an MEHotFixFileInfo to RunWorkerAsync. Its Path is joined to
 * WorkingDirectory.GetCurrentDirectory(true), and the file is started with the argument -s and no
 * window. DoWork then polls the process once a second, raising progress in steps until it exits.
 * The Boolean Result tells whether the exit code counts as success.
 */
using System;
using System.ComponentModel;
using System.IO;
using Norrano.SystemManagement;
using System.Diagnostics;

using Norrano.IntelME.HotFix;

namespace Norrano.IntelME.BackgroundWorkers
{
    public class UpdateDriverBackgroundWorker
        : BackgroundWorker
    {
        // ctor
        public UpdateDriverBackgroundWorker()
        {
            this.WorkerSupportsCancellation = true;
            this.WorkerReportsProgress = true;

            // Hooking DoWork here means callers only call RunWorkerAsync and handle
            // ProgressChanged and RunWorkerCompleted.
            this.DoWork += new System.ComponentModel.DoWorkEventHandler(this.UpdateDriverBackgroundWorker_DoWork);
        }


        private void UpdateDriverBackgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            BackgroundWorker _temporaryBackgroundWorker = null;
            MEHotFixFileInfo _targetData = null;
            string _targetFilePath = string.Empty;

            _temporaryBackgroundWorker = sender as BackgroundWorker;

            // On this and the next two early returns Result stays null, so RunWorkerCompleted sees
            // null rather than false; only a missing file sets false.
            if (_temporaryBackgroundWorker == null)
            {
                return;
            }

            // A direct cast: an argument of another type throws InvalidCastException, which
            // BackgroundWorker passes to RunWorkerCompleted as Error.
            _targetData = (MEHotFixFileInfo)e.Argument;

            if (_targetData == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(_targetData.Path) || string.IsNullOrWhiteSpace(_targetData.Path))
            {
                return;
            }

            // If Path is already absolute, Path.Combine returns it unchanged and the working
            // directory is ignored.
            _targetFilePath = Path.Combine(WorkingDirectory.GetCurrentDirectory(true), _targetData.Path);
            if (File.Exists(_targetFilePath) == false)
            {
                e.Result = false;
                return;
            }

            // process file 
            {
                FileInfo _fileInfo = new FileInfo(_targetFilePath);
                // The working directory is the setup file's own folder, so files it opens by
                // relative path resolve beside it; UseShellExecute false is what lets
                // CreateNoWindow apply.
                ProcessStartInfo _procStartInfo = new ProcessStartInfo(_targetFilePath, "-s")
                {
                    UseShellExecute = false, // Do not use OS shell

                    // shell visiable status option
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden,

                    // working
                    WorkingDirectory = _fileInfo.Directory.FullName
                };

                try
                {
                    // Create process
                    using (Process _process = new Process())
                    {
                        _process.StartInfo = _procStartInfo;
                        _process.Start();

                        // Progress comes from elapsed time, not from the setup: each one-second
                        // wait that times out adds 5, so after 3 seconds it reports 15, and from
                        // the 19th timeout on it stays at 95 until the exit reports 100.
                        int _processTimerCounter = 0;
                        while (true)
                        {
                            // Cancelling stops the wait; the setup itself runs on to its end.
                            if (_temporaryBackgroundWorker.CancellationPending == true)
                            {
                                // Setting Cancel makes RunWorkerCompleted report Cancelled, and
                                // Result is left unset.
                                e.Cancel = true;
                                break;
                            }

                            // miliseconds
                            if (_process.WaitForExit(1000) == true)
                            {
                                _temporaryBackgroundWorker.ReportProgress(100);

                                // The setup succeeds with 0, or with a code that asks for the
                                // restart that follows anyway: 14 (the Intel installer's
                                // REBOOT_REQUIRED) or 3010 (ERROR_SUCCESS_REBOOT_REQUIRED).
                                int exitCode = _process.ExitCode;
                                e.Result = (exitCode == 0) || (exitCode == 14) || (exitCode == 3010);
                                break;
                            }
                            else
                            {
                                // increase
                                _processTimerCounter += 5;

                                // reset flag
                                if (_processTimerCounter > 95)
                                {
                                    _processTimerCounter = 95;
                                }

                                _temporaryBackgroundWorker.ReportProgress(_processTimerCounter);

                            }
                        }
                    }
                        
                }
                catch (Exception ex)
                {
                    // Failures such as a file that can't be started land here and reach
                    // RunWorkerCompleted as Error, with the original exception as the inner one.
                    throw new InvalidOperationException("Update ME driver failed.", ex);
                }
           
            }
           


        }
    }
}
