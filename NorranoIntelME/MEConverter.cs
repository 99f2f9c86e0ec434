/*
 * Reads the versions of the management engine firmware, MEI driver and related components, and
 * decides which of them an update package should replace. The versions come from two bundled
 * console tools and from the WMI list of system drivers. MEConsoleBase finds each tool's
 * executable for the current process bitness. MEInfoInspection and MEFirmwareUpdateUtility run the
 * tools and hand their standard output to MEInfoConverter and MEFirmwareConverter, which share the
 * line helpers in MEConverterBase. Values travel as MECodeVersion name/value pairs, are folded
 * into an MEVersionPair of System.Version values, and MEUpdateSelectionConverter compares a
 * current pair with a new pair to pick an MEUpdateSelections value. A firmware update runs
 * asynchronously, and its output lines can be fed to GetFirmwareUpdateProgressValue.
 */
namespace Norrano.IntelME
{
    using System.Collections.Generic;
    using System.Linq;

    public class MECodeVersion : System.IEquatable<MECodeVersion>
    {
        /// <summary>
        /// Both parts start as empty strings rather than null, so two freshly built instances
        /// compare equal.
        /// </summary>
        public MECodeVersion()
        {
            Name = string.Empty;
            Value = string.Empty;
        }

        public string Name { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// MemberwiseClone makes a shallow copy. Both properties are strings, which cannot be
        /// changed in place, so setting a property on the copy leaves the source unchanged.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Name is compared before Value, and the method returns false at the first mismatch.
        /// string.Compare orders a null before any text and treats two nulls as equal, so null
        /// parts are compared rather than throwing.
        /// </summary>
        public bool Equals(MECodeVersion other)
        {
            bool bResult = false;

            if (string.Compare(Name, other.Name, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
            {
                return bResult;
            }

            if (string.Compare(Value, other.Value, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
            {
                return bResult;
            }

            bResult = true;
            return bResult;
        }
    }

    /// <summary>
    /// Base for the tool wrappers. Derived constructors fill FilePath and IsSupported through the
    /// protected setters, and these stay fixed afterwards.
    /// </summary>
    public class MEConsoleBase
    {
        protected const string TXT_FOLDER_NAME_X86 = "x86";
        protected const string TXT_FOLDER_NAME_X64 = "x64";

        public bool IsSupported { get; protected set; }

        public string FilePath { get; protected set; }

        /// <summary>
        /// Builds "&lt;working directory&gt;\&lt;rootFolderName&gt;\x64\&lt;appX64FileName&gt;"
        /// when the process is 64-bit, otherwise the x86 folder and file. For example, root
        /// "MEInfo" in a 64-bit process gives "...\MEInfo\x64\MEInfoWin64.exe". The method does not
        /// check that the file exists; each constructor does that itself.
        /// </summary>
        protected void RetrieveFilePath(
            string rootFolderName,
            string appX86FileName,
            string appX64FileName,
            out string pExeFilePath)
        {
            string currentWorkingDirectory = string.Empty;
            pExeFilePath = string.Empty;
            currentWorkingDirectory = Norrano.SystemManagement.WorkingDirectory.GetCurrentDirectory(true);

            // IntPtr.Size is the pointer size of the running process, not of the OS, so a 32-bit
            // process on 64-bit Windows picks the x86 tool.
            if (System.IntPtr.Size == 8)
            {
                pExeFilePath = System.IO.Path.Combine(currentWorkingDirectory, rootFolderName, TXT_FOLDER_NAME_X64, appX64FileName);
            }
            else
            {
                pExeFilePath = System.IO.Path.Combine(currentWorkingDirectory, rootFolderName, TXT_FOLDER_NAME_X86, appX86FileName);
            }
        }
    }

    /// <summary>
    /// Static text helpers shared by MEFirmwareConverter and MEInfoConverter for picking lines and
    /// pieces out of console output.
    /// </summary>
    public static class MEConverterBase
    {
        /// <summary>
        /// Returns the first line that contains "Error" (any case) and also a colon, or empty when
        /// no line qualifies. For output "Tool - Version: 1.0" followed by "Error 1200: No
        /// interface found", the first line has a colon but no "Error", so pErrorText is the second
        /// line. A line such as "Errors found" has no colon and is skipped.
        /// </summary>
        public static void GetErrorText(string sourceStandardOutputText, out string pErrorText)
        {
            int errorLineCount = 0;
            pErrorText = string.Empty;

            if (string.IsNullOrEmpty(sourceStandardOutputText) ||
                string.IsNullOrWhiteSpace(sourceStandardOutputText))
            {
                return;
            }

            // "\r\n" is listed first, so a CRLF pair counts as one break instead of two.
            // StringSplitOptions.None keeps empty entries; the loop below skips those.
            string[] textLines = sourceStandardOutputText.Split(new string[] { "\r\n", "\r", "\n" }, System.StringSplitOptions.None);

            if (textLines.Count() == 0)
            {
                return;
            }

            errorLineCount = textLines.Count();

            for (int i = 0; i < errorLineCount; i++)
            {
                if (!string.IsNullOrEmpty(textLines[i]) &&
                    !string.IsNullOrWhiteSpace(textLines[i]) &&
                    textLines[i].IndexOf("Error", System.StringComparison.InvariantCultureIgnoreCase) != -1 &&
                    textLines[i].IndexOf(':') != -1
                    )
                {
                    pErrorText = textLines[i];
                    return;
                }
            }
        }

        // e.g.
        // MSGLib Version: 10.1.16.216
        //
        public static string GetFirstPositionTextBySeparator(char sourceSeparator, string sourceWholeText)
        {
            string firstValueText = string.Empty;

            if (string.IsNullOrEmpty(sourceWholeText) ||
                string.IsNullOrWhiteSpace(sourceWholeText))
            {
                return firstValueText;
            }

            firstValueText = sourceWholeText;
            string[] splitValues = sourceWholeText.Split(new char[] { sourceSeparator });

            if (splitValues.Count() == 0)
            {
                return firstValueText;
            }

            firstValueText = splitValues[0].Trim();
            return firstValueText;
        }

        // e.g.
        // MSGLib Version: 10.1.16.216
        //
        public static string GetRightPositionTextBySeparator(char sourceSeparator, string sourceWholeText)
        {
            string secondValueText = string.Empty;
            int valueCount = 0;

            if (string.IsNullOrEmpty(sourceWholeText) ||
                string.IsNullOrWhiteSpace(sourceWholeText))
            {
                return secondValueText;
            }

            secondValueText = sourceWholeText;
            string[] splitValues = sourceWholeText.Split(new char[] { sourceSeparator });
            valueCount = splitValues.Count();

            if (valueCount == 0)
            {
                return secondValueText;
            }

            // With fewer than two pieces the separator is absent, and the untrimmed input comes
            // back unchanged. GetFirmwareUpdateProgressValue relies on its following '[' check to
            // reject such text.
            if (valueCount < 2)
            {
                return secondValueText;
            }

            secondValueText = splitValues[1].Trim();
            return secondValueText;
        }
    }

    /// <summary>
    /// Finds the MEI driver in WMI's Win32_SystemDriver list by its Description and reads the
    /// product version from the driver file. Each public call runs a fresh WMI query; nothing is
    /// cached.
    /// </summary>
    public class MEDriverInformation
    {
        private const string TXT_WMI_CLASS = "Win32_SystemDriver";
        private const string TXT_PROPERTY_DESCRIPTION = "Description";
        private const string TXT_PROPERTY_NAME = "Name";
        private const string TXT_PROPERTY_PATH_NAME = "PathName";
        private const string TXT_PROPERTY_SERVICE_TYPE = "ServiceType";
        /// <summary>
        /// Compared ignoring case with the trimmed Description of each WMI entry. The first entry
        /// that matches is the only one used.
        /// </summary>
        private const string TXT_VALUE_DESCRIPTION = "Intel(R) Management Engine Interface";
        /// <summary>
        /// The driver Name accepted for a 32-bit process; TXT_VALUE_NAME_X64 is accepted for a
        /// 64-bit one. The choice follows CheckMeDriverName's IntPtr.Size test.
        /// </summary>
        private const string TXT_VALUE_NAME_X86 = "MEI";
        private const string TXT_VALUE_NAME_X64 = "MEIx64";
        private const string TXT_VALUE_SERVICE_TYPE = "Kernel Driver";

        public MEDriverInformation()
        {
        }

        // according to document definition:
        // Windows 7 x86 - MEI = C:\WINDOWS\system32\DRIVERS\mei.sys
        // Windows 7 x64 - MEIx64 = C:\Windows\System32\drivers\mei.sys
        // Windows 8.1 x64 - MEIx64 = C:\Windows\System32\drivers\mei.sys
        // Windows 10 x64 - MEIx64 = C:\Windows\system32\drivers\HECIx64.sys
        // Windwos 10 UWP 64 - UNKNOWN
        public bool IsExist()
        {
            // True only when a WMI entry has the expected Description, its PathName exists on
            // disk, and its Name matches the current process bitness. For example, a 32-bit
            // process on a machine whose entry is named "MEIx64" gets false even though the driver
            // file exists.
            bool bExist = false;
            string driverDescription = string.Empty;
            string driverName = string.Empty;
            string driverVersion = string.Empty;
            string driverPathName = string.Empty;

            RetrieveInfo(out driverDescription, out driverName, out driverVersion, out driverPathName);

            if (string.IsNullOrEmpty(driverPathName) ||
                string.IsNullOrWhiteSpace(driverPathName))
            {
                return bExist;
            }

            bExist = System.IO.File.Exists(driverPathName);

            if (!bExist)
            {
                return bExist;
            }

            bExist = CheckMeDriverName(driverName);
            return bExist;
        }

        /// <summary>
        /// Applies the same three checks as IsExist. On success it outputs a new pair named "MEI
        /// Driver Version" holding the driver file's product version. On any failure the output is
        /// null and the result is false.
        /// </summary>
        public bool ReadCodeVersion(out MECodeVersion pCurrentMECodeVersion)
        {
            bool bResult = false;

            string driverDescription = string.Empty;
            string driverName = string.Empty;
            string driverVersion = string.Empty;
            string driverPathName = string.Empty;
            pCurrentMECodeVersion = null;

            RetrieveInfo(out driverDescription, out driverName, out driverVersion, out driverPathName);

            if (string.IsNullOrEmpty(driverPathName) ||
                string.IsNullOrWhiteSpace(driverPathName))
            {
                return bResult;
            }

            if (!System.IO.File.Exists(driverPathName))
            {
                return bResult;
            }

            if (!CheckMeDriverName(driverName))
            {
                return bResult;
            }

            pCurrentMECodeVersion = new MECodeVersion();
            // This is the same feature name that MEInfoInspection queries and that
            // MEInfoConverter.To(List) searches for with IndexOf, so this entry can take the place
            // of the tool's driver line in that list.
            pCurrentMECodeVersion.Name = "MEI Driver Version";
            pCurrentMECodeVersion.Value = driverVersion;

            bResult = true;
            return bResult;
        }

        /// <summary>
        /// All four outputs start empty, so when no entry matches, callers see empty strings rather
        /// than null. The version is read only after a Name was found and the PathName file exists;
        /// otherwise pDriverVersion stays empty.
        /// </summary>
        protected void RetrieveInfo(
            out string pDriverDescription,
            out string pDriverName,
            out string pDriverVersion,
            out string pDriverPathName)
        {
            string description = string.Empty;
            pDriverDescription = string.Empty;
            pDriverName = string.Empty;
            pDriverVersion = string.Empty;
            pDriverPathName = string.Empty;

            // The WQL query selects every property of every Win32_SystemDriver instance in
            // root\CIMV2. The searcher and the result collection are both released by the using
            // blocks.
            using (System.Management.ManagementObjectSearcher search =
                new System.Management.ManagementObjectSearcher(
                    "root\\CIMV2",
                    string.Format("SELECT * FROM {0}", TXT_WMI_CLASS)))
            using (System.Management.ManagementObjectCollection searchCollection = search.Get())
            {
                // Each ManagementObject is disposed at the end of its iteration, including the
                // matching one that the loop breaks on, so only strings are kept afterwards.
                foreach (System.Management.ManagementObject obj in searchCollection)
                using (obj)
                {
                    // The Description is trimmed before comparing, so padded WMI values still
                    // match the constant.
                    description = obj[TXT_PROPERTY_DESCRIPTION].ToString().Trim();

                    if (!string.IsNullOrEmpty(description) &&
                        !string.IsNullOrWhiteSpace(description) &&
                        string.Compare(description, TXT_VALUE_DESCRIPTION, true, System.Globalization.CultureInfo.InvariantCulture) == 0
                        )
                    {
                        pDriverDescription = description;
                        pDriverName = obj[TXT_PROPERTY_NAME].ToString().Trim();
                        pDriverPathName = obj[TXT_PROPERTY_PATH_NAME].ToString().Trim();
                        break;
                    }
                }
            }

            // A Description match alone does not yield a version. When the matched entry's Name is
            // empty, the method stops here with pDriverVersion empty.
            if (string.IsNullOrEmpty(pDriverName) ||
                string.IsNullOrWhiteSpace(pDriverName))
            {
                return;
            }

            if (!System.IO.File.Exists(pDriverPathName))
            {
                return;
            }

            System.Diagnostics.FileVersionInfo versionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(pDriverPathName);
            // ProductVersion is free text taken from the file's version resource. The later
            // conversions keep only the part before the first space before parsing it as a
            // System.Version.
            pDriverVersion = versionInfo.ProductVersion;
        }

        protected bool CheckMeDriverName(string sourceDriverName)
        {
            // Compares ignoring case with the name expected for the process bitness, so "meix64"
            // passes in a 64-bit process. Empty or whitespace names fail at once.
            bool bResult = false;
            string validName = string.Empty;

            if (string.IsNullOrEmpty(sourceDriverName) ||
                string.IsNullOrWhiteSpace(sourceDriverName))
            {
                return bResult;
            }

            if (System.IntPtr.Size == 8)
            {
                validName = TXT_VALUE_NAME_X64;
            }
            else
            {
                validName = TXT_VALUE_NAME_X86;
            }

            bResult = string.Compare(sourceDriverName, validName, true, System.Globalization.CultureInfo.InvariantCulture) == 0;
            return bResult;
        }
    }

    /// <summary>
    /// Interprets the console output of the firmware update tool: overall success or failure, and
    /// the progress lines written during an update.
    /// </summary>
    public static class MEFirmwareConverter
    {
        public static bool IsSuccess(string sourceStandardOutputText, out string pErrorText)
        {
            // Output counts as the tool's only when it contains "Firmware Update Utility" (any
            // case); otherwise, and for empty input, the result is false with no error text. After
            // that, a single "Error" anywhere in the text means failure, including inside words
            // such as "Errors".
            bool bResult = false;
            pErrorText = string.Empty;

            if (string.IsNullOrEmpty(sourceStandardOutputText) ||
                string.IsNullOrWhiteSpace(sourceStandardOutputText))
            {
                return bResult;
            }

            if (sourceStandardOutputText.IndexOf("Firmware Update Utility", System.StringComparison.InvariantCultureIgnoreCase) == -1)
            {
                return bResult;
            }

            bResult = sourceStandardOutputText.IndexOf("Error", System.StringComparison.InvariantCultureIgnoreCase) < 0;

            if (!bResult)
            {
                // The error text can still be empty when no line holding "Error" also has a colon.
                MEConverterBase.GetErrorText(sourceStandardOutputText, out pErrorText);
            }

            return bResult;
        }

        public static bool GetFirmwareUpdateProgressValue(string sourceStandardOutputText, out int destinationProgressValue)
        {
            // Meant for single output lines such as those relayed by OutputDataReceived. Trace for
            // "FW Update: [  30%]": the text after ':' is "[  30%]", the text before '%' is "[
            // 30", the text after '[' is "  30", which trims to "30" and parses to 30. On every
            // false return the value is 0, and null input returns false.
            bool bResult = false;

            string rightValueText = string.Empty;
            string firstValueText = string.Empty;
            string secondValueText = string.Empty;
            destinationProgressValue = 0;

            if (string.IsNullOrEmpty(sourceStandardOutputText) ||
                string.IsNullOrWhiteSpace(sourceStandardOutputText))
            {
                return bResult;
            }

            if (sourceStandardOutputText.IndexOf("FW Update:", System.StringComparison.InvariantCultureIgnoreCase) == -1)
            {
                // Lines without "FW Update:" are accepted only when the whole line equals the
                // completion message, ignoring case. Leading or trailing spaces therefore prevent
                // a match, and that line yields 100.
                if (string.Compare("FW Update is completed successfully.", sourceStandardOutputText, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                {
                    bResult = true;
                    destinationProgressValue = 100;
                }

                return bResult;
            }

            // FW Update: [  30%]
            rightValueText = MEConverterBase.GetRightPositionTextBySeparator(':', sourceStandardOutputText);

            // Because GetRightPositionTextBySeparator keeps only the piece before any second
            // colon, a line with more colons is judged on that piece alone.
            if (rightValueText.IndexOf("[", System.StringComparison.InvariantCultureIgnoreCase) == -1)
            {
                return bResult;
            }

            // FW Update: [  30%
            firstValueText = MEConverterBase.GetFirstPositionTextBySeparator('%', rightValueText);

            if (firstValueText.IndexOf("[", System.StringComparison.InvariantCultureIgnoreCase) == -1)
            {
                return bResult;
            }

            // The exact text "[  0", with two spaces, sets 0 directly. Every other padding goes
            // through the split and parse below.
            if (string.Compare("[  0", firstValueText, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
            {
                destinationProgressValue = 0;
                bResult = true;
            }
            else
            {
                // The tool pads the value to three places ("[  5", "[ 30", "[100"), so the number
                // is the text after the '['.
                secondValueText = MEConverterBase.GetRightPositionTextBySeparator('[', firstValueText);
                // int.TryParse sets the value to 0 when the text is not a number, such as "[ --",
                // so a false result always comes with 0.
                bResult = int.TryParse(secondValueText.Trim(), out destinationProgressValue);
            }

            return bResult;
        }
    }

    /// <summary>
    /// Wraps the local firmware update tool. It can read the firmware version from the device or
    /// from an image file, and it can start an update in the background whose output and exit are
    /// relayed through this class's events.
    /// </summary>
    public class MEFirmwareUpdateUtility : MEConsoleBase
    {
        /// <summary>
        /// Backs Instance. The first access creates the object, and every later access returns that
        /// same object.
        /// </summary>
        private static MEFirmwareUpdateUtility m_instance;
        private const string TXT_ROOT_FOLDER_NAME = "FWUpdate";
        private const string TXT_CMD_EXE_NAME_X86 = "FWUpdLcl.exe";
        private const string TXT_CMD_EXE_NAME_X64 = "FWUpdLcl64.exe";
        private const string TXT_CMD_OPT_VERBOSE = "-VERBOSE";
        private const string TXT_CMD_OPT_UPDATE_BY_FIRMWARE_FILE = "-F";
        private const string TXT_CMD_OPT_AUTO_ANSWER_YES = "-Y";
        private const string TXT_CMD_OPT_SAVE_IN_FIRMWARE_FILE = "-SAVE";
        private const string TXT_CMD_OPT_FIRMWARE_VERSION = "-FWVER";
        private const string TXT_CMD_OPT_PARTITION_ID = "-PARTID";
        private const string TXT_CMD_OPT_ALLOW_SAME_VERSION = "-ALLOWSV";
        private const string TXT_CMD_OPT_FORCE_RESET = "-FORCERESET";
        private const string TXT_CMD_OPT_OEMID = "-OEMID";
        private const string TXT_CMD_OPT_MEBX_PASSWORD = "-PASS";
        private const string TXT_CMD_OPT_GENERIC = "-GENERIC";
        private const string TXT_CMD_OPT_PARTITION_VERSION = "-PARTVER";

        public MEFirmwareUpdateUtility()
        {
            // FilePath keeps the computed path even when the file is missing. IsSupported becomes
            // true only when that file exists at construction time and is not rechecked later.
            string validateFilePath = string.Empty;
            IsSupported = false;
            FilePath = string.Empty;

            RetrieveFilePath(
                TXT_ROOT_FOLDER_NAME,
                TXT_CMD_EXE_NAME_X86,
                TXT_CMD_EXE_NAME_X64,
                out validateFilePath);

            FilePath = validateFilePath;

            if (!System.IO.File.Exists(validateFilePath))
            {
                return;
            }

            IsSupported = true;
        }

        public static MEFirmwareUpdateUtility Instance
        {
            get { return m_instance ?? (m_instance = new MEFirmwareUpdateUtility()); }
        }

        /// <summary>
        /// The three events are raised from the Process object's own notifications. The output and
        /// error events come from its asynchronous reads rather than the caller's thread, and
        /// sender is the Process itself.
        /// </summary>
        public event System.Diagnostics.DataReceivedEventHandler OutputDataReceived;

        public event System.EventHandler Exited;

        public event System.Diagnostics.DataReceivedEventHandler ErrorDataReceived;

        /// <summary>
        /// Reads the version of the installed firmware by passing no image path, and discards the
        /// error text.
        /// </summary>
        public bool ReadFirmwareVersion(out string pCurrentFirmwareVersion)
        {
            string errorText = string.Empty;
            return this.ReadFirmwareVersion(string.Empty, out pCurrentFirmwareVersion, out errorText);
        }

        public bool ReadFirmwareVersion(string targetMeFirmwareFilePath, out string pCurrentFirmwareVersion, out string pErrorText)
        {
            // Returns false with an empty version when the tool is unsupported,
            // AppProcessRedirection reports that the executable is missing, the given image file
            // does not exist, or the output fails MEFirmwareConverter.IsSuccess. A true result can
            // still carry an empty version when no "FW Version" line is found.
            bool bResult = false;
            Norrano.SystemManagement.AppProcessRedirection appProcessRedirection = null;
            string optionText = string.Empty;
            string standardOutputText = string.Empty;
            string standardErrorText = string.Empty;

            pCurrentFirmwareVersion = string.Empty;
            pErrorText = string.Empty;

            if (!IsSupported)
            {
                return bResult;
            }

            appProcessRedirection = new Norrano.SystemManagement.AppProcessRedirection();
            appProcessRedirection.FilePath = FilePath;

            if (!appProcessRedirection.IsExist)
            {
                return bResult;
            }

            if (!string.IsNullOrEmpty(targetMeFirmwareFilePath) &&
                !string.IsNullOrWhiteSpace(targetMeFirmwareFilePath))
            {
                if (!System.IO.File.Exists(targetMeFirmwareFilePath))
                {
                    // The text has the "Error <number>: text" shape that GetErrorText selects from
                    // tool output, so callers get errors in one form whether the failure was found
                    // here or reported by the tool.
                    pErrorText = "Error 8714: Firmware update not initiated due to file open or read failure";
                    return bResult;
                }

                // The image path is quoted so a path with spaces stays one argument, for example:
                // -FWVER "fw image.bin".
                optionText = string.Format("{0} \"{1}\"", TXT_CMD_OPT_FIRMWARE_VERSION, targetMeFirmwareFilePath);
            }
            else
            {
                // Without a firmware file only "-FWVER " is passed, so the version of the
                // installed firmware is read.
                optionText = string.Format("{0} ", TXT_CMD_OPT_FIRMWARE_VERSION);
            }

            // Success is judged from standard output alone; the captured standard error text is
            // not examined.
            appProcessRedirection.Start(true, optionText, out standardOutputText, out standardErrorText);

            bResult = MEFirmwareConverter.IsSuccess(standardOutputText, out pErrorText);

            if (bResult)
            {
                // The version is the value of the output's "FW Version:" line.
                MECodeVersion firmwareCodeVersion = null;
                MEInfoConverter.To("FW Version", standardOutputText, out firmwareCodeVersion);
                pCurrentFirmwareVersion = firmwareCodeVersion == null ? string.Empty : firmwareCodeVersion.Value;
            }

            return bResult;
        }

        public bool UpdateFirmware(string sourceFirmwareFilePath, bool bAllowSameVersionFirmwareUpdate, bool bForceReset, out int pProcessUniqueId)
        {
            // Same as the full overload with no verbose log file.
            return UpdateFirmware(sourceFirmwareFilePath, bAllowSameVersionFirmwareUpdate, bForceReset, string.Empty, out pProcessUniqueId);
        }

        public bool UpdateFirmware(
            string sourceFirmwareFilePath,
            bool bAllowSameVersionFirmwareUpdate,
            bool bForceReset,
            string verboseFilePath,
            out int pProcessUniqueId)
        {
            // Starts the tool in the background and returns right after launch with its process
            // Id; the outcome arrives later through the events. The arguments are ordered -F
            // "image" [-ALLOWSV] [-FORCERESET] [-VERBOSE "log"] -Y. With image "a.bin",
            // same-version allowed, no reset and no log, the line is: -F "a.bin" -ALLOWSV -Y. The
            // method returns false without starting anything when the tool is unsupported or the
            // path is empty; the image's existence is not checked here.
            bool bResult = false;
            System.Diagnostics.ProcessStartInfo startInfo = null;
            System.Diagnostics.Process runProcess = null;

            string optionText = string.Empty;
            pProcessUniqueId = 0;

            if (!IsSupported)
            {
                return bResult;
            }

            if (string.IsNullOrEmpty(sourceFirmwareFilePath) ||
                string.IsNullOrWhiteSpace(sourceFirmwareFilePath))
            {
                return bResult;
            }

            optionText = string.Format("{0} \"{1}\"", TXT_CMD_OPT_UPDATE_BY_FIRMWARE_FILE, sourceFirmwareFilePath);

            if (bAllowSameVersionFirmwareUpdate)
            {
                optionText += string.Format(" {0}", TXT_CMD_OPT_ALLOW_SAME_VERSION);
            }

            if (bForceReset)
            {
                optionText += string.Format(" {0}", TXT_CMD_OPT_FORCE_RESET);
            }

            if (!string.IsNullOrEmpty(verboseFilePath) &&
                !string.IsNullOrWhiteSpace(verboseFilePath))
            {
                optionText += string.Format(" {0} \"{1}\"", TXT_CMD_OPT_VERBOSE, verboseFilePath);
            }

            // -Y is always appended after every other option.
            optionText += string.Format(" {0}", TXT_CMD_OPT_AUTO_ANSWER_YES);

            // The executable's existence is not checked again here; only IsSupported, set in the
            // constructor, is consulted.
            startInfo = new System.Diagnostics.ProcessStartInfo(FilePath, optionText);
            startInfo.ErrorDialog = false;
            // Redirecting any stream requires UseShellExecute to be false, and CreateNoWindow
            // keeps the console tool from opening a window.
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            startInfo.RedirectStandardError = true;
            // Input is redirected and closed once the tool starts, so a prompt of the tool (its
            // "Press any key" after an error) reads the end of input instead of waiting forever;
            // -Y answers the confirmation.
            startInfo.RedirectStandardInput = true;
            startInfo.RedirectStandardOutput = true;

            runProcess = new System.Diagnostics.Process();
            runProcess.StartInfo = startInfo;
            // Without EnableRaisingEvents the Exited event would never fire, and the cleanup in
            // UpdateFirmwareProcess_Exited would not run.
            runProcess.EnableRaisingEvents = true;
            // All handlers are attached before Start, so no early output line or an immediate exit
            // is missed.
            runProcess.OutputDataReceived += new System.Diagnostics.DataReceivedEventHandler(UpdateFirmwareProcess_OutputDataReceived);
            runProcess.ErrorDataReceived += new System.Diagnostics.DataReceivedEventHandler(UpdateFirmwareProcess_ErrorDataReceived);
            runProcess.Exited += new System.EventHandler(UpdateFirmwareProcess_Exited);

            // Start can also throw when the executable cannot be launched, and that exception
            // reaches the caller.
            bResult = runProcess.Start();

            if (!bResult)
            {
                return bResult;
            }

            // The Id is read while the process is surely alive. The Process object itself is not
            // returned, and it is disposed in the Exited handler.
            pProcessUniqueId = runProcess.Id;
            runProcess.StandardInput.Close();
            // Each output line raises OutputDataReceived. At the end of each stream one final
            // event arrives with null Data, which GetFirmwareUpdateProgressValue rejects by
            // returning false.
            runProcess.BeginOutputReadLine();
            runProcess.BeginErrorReadLine();
            return bResult;
        }

        protected void OnOutputDataReceived(object sender, System.Diagnostics.DataReceivedEventArgs e)
        {
            // Forwards the event with the original sender, the tool's Process, and does nothing
            // when no one has subscribed.
            if (OutputDataReceived == null)
            {
                return;
            }

            OutputDataReceived(sender, e);
        }

        protected void OnErrorDataReceived(object sender, System.Diagnostics.DataReceivedEventArgs e)
        {
            // Same forwarding as OnOutputDataReceived, for lines the tool writes to standard
            // error.
            if (ErrorDataReceived == null)
            {
                return;
            }

            ErrorDataReceived(sender, e);
        }

        protected void OnExited(object sender, System.EventArgs e)
        {
            // Forwards the exit notification. It is called only after UpdateFirmwareProcess_Exited
            // has waited for the output to drain.
            if (Exited == null)
            {
                return;
            }

            Exited(sender, e);
        }

        // Firmware Update Tool - Version: 12.0.0.22
        // Error 1200: No Intel(R) MEI interface found
        // Press any key to continue . . .
        //
        // The tool will cost huge time and the process will hang after two minutes.
        //
        // The -Y option has to be given last.
        //
        // old, error deal way since the ME Update Tool define every text as error content, so it must be deal gracefully and one by one
        private bool UpdateFirmwareOld(
            string sourceFirmwareFilePath,
            bool bAllowSameVersionFirmwareUpdate,
            bool bForceReset,
            string verboseFilePath,
            out string pErrorText)
        {
            bool bResult = false;
            Norrano.SystemManagement.AppProcessRedirection appProcessRedirection = null;
            string optionText = string.Empty;
            string standardOutputText = string.Empty;
            string standardErrorText = string.Empty;
            pErrorText = string.Empty;

            if (!IsSupported)
            {
                return bResult;
            }

            if (string.IsNullOrEmpty(sourceFirmwareFilePath) ||
                string.IsNullOrWhiteSpace(sourceFirmwareFilePath))
            {
                return bResult;
            }

            appProcessRedirection = new Norrano.SystemManagement.AppProcessRedirection();
            appProcessRedirection.FilePath = FilePath;

            if (!appProcessRedirection.IsExist)
            {
                return bResult;
            }

            optionText = string.Format("{0} \"{1}\"", TXT_CMD_OPT_UPDATE_BY_FIRMWARE_FILE, sourceFirmwareFilePath);

            if (bAllowSameVersionFirmwareUpdate)
            {
                optionText += string.Format(" {0}", TXT_CMD_OPT_ALLOW_SAME_VERSION);
            }

            if (bForceReset)
            {
                optionText += string.Format(" {0}", TXT_CMD_OPT_FORCE_RESET);
            }

            if (!string.IsNullOrEmpty(verboseFilePath) &&
                !string.IsNullOrWhiteSpace(verboseFilePath))
            {
                optionText += string.Format(" {0} \"{1}\"", TXT_CMD_OPT_VERBOSE, verboseFilePath);
            }

            optionText += string.Format(" {0}", TXT_CMD_OPT_AUTO_ANSWER_YES);
            appProcessRedirection.Start(true, optionText, out standardOutputText, out standardErrorText);

            bResult = MEFirmwareConverter.IsSuccess(standardOutputText, out pErrorText);
            return bResult;
        }

        private void UpdateFirmwareProcess_OutputDataReceived(object sender, System.Diagnostics.DataReceivedEventArgs e)
        {
            // Bridges the Process event to the public OutputDataReceived event through
            // OnOutputDataReceived.
            this.OnOutputDataReceived(sender, e);
        }

        private void UpdateFirmwareProcess_ErrorDataReceived(object sender, System.Diagnostics.DataReceivedEventArgs e)
        {
            this.OnErrorDataReceived(sender, e);
        }

        private void UpdateFirmwareProcess_Exited(object sender, System.EventArgs e)
        {
            // The sender is the Process started by UpdateFirmware, because this handler is
            // attached only there.
            System.Diagnostics.Process runProcess = (System.Diagnostics.Process)sender;

            // The output still in the pipes is read to its end before the process is released.
            runProcess.WaitForExit();
            // Subscribers may read the exit code from the sender during this call. After it
            // returns, the Process is disposed and must not be used.
            this.OnExited(sender, e);
            runProcess.Dispose();
        }
    }

    /// <summary>
    /// Interprets MEInfo tool output, builds MECodeVersion pairs and version pairs from it, and
    /// compares version texts.
    /// </summary>
    public static class MEInfoConverter
    {
        public static bool IsSuccess(string sourceStandardOutputText, out string pErrorText)
        {
            // Works like MEFirmwareConverter.IsSuccess, but requires "MEInfo Version" in the
            // output. Any "Error" anywhere then means failure, and GetErrorText supplies the first
            // error line that has a colon.
            bool bResult = false;
            pErrorText = string.Empty;

            if (string.IsNullOrEmpty(sourceStandardOutputText) ||
                string.IsNullOrWhiteSpace(sourceStandardOutputText))
            {
                return bResult;
            }

            if (sourceStandardOutputText.IndexOf("MEInfo Version", System.StringComparison.InvariantCultureIgnoreCase) == -1)
            {
                return bResult;
            }

            bResult = sourceStandardOutputText.IndexOf("Error", System.StringComparison.InvariantCultureIgnoreCase) < 0;

            if (!bResult)
            {
                MEConverterBase.GetErrorText(sourceStandardOutputText, out pErrorText);
            }

            return bResult;
        }

        // MEBx Version: 0.0.0.0000
        // MEFWCapsSku: 0000 0020
        //
        // Mobile Version = 0
        // Corporate Version = 1
        // Embedded Version = 2
        // Small Business Technology (SBT) = 3
        // No AMT (AMT Lite) = 4
        // AMT Premium (Ignition) = 5
        // UMA = 6
        // Server (12MB) = 8
        // Server (16MB) = 12
        // Consumer version = 40
        // Internal = 255.
        //
        // LMS Version: 1.3.1.0
        //
        // LMS Version: 2.0.0.0 AMT
        //
        // LMS Version: N/A
        //
        // FW Version: 12.0.0.19
        //
        // MEI Driver Version: 12.0.0.1147
        public static void To(string sourceFeatureName, string sourceStandardOutputText, out MECodeVersion destinationMECodeVersion)
        {
            int totalTextLineCount = 0;
            destinationMECodeVersion = null;

            if (string.IsNullOrEmpty(sourceStandardOutputText) ||
                string.IsNullOrWhiteSpace(sourceStandardOutputText))
            {
                return;
            }

            string[] textLines = sourceStandardOutputText.Split(new string[] { "\r\n", "\r", "\n" }, System.StringSplitOptions.None);

            if (textLines.Count() == 0)
            {
                return;
            }

            totalTextLineCount = textLines.Count();

            for (int i = 0; i < totalTextLineCount; i++)
            {
                if (!string.IsNullOrEmpty(textLines[i]) &&
                    !string.IsNullOrWhiteSpace(textLines[i]) &&
                    textLines[i].IndexOf(sourceFeatureName, System.StringComparison.InvariantCultureIgnoreCase) != -1 &&
                    textLines[i].IndexOf(':') != -1
                    )
                {
                    string[] splitValues = textLines[i].Split(':');

                    if (splitValues.Count() != 0)
                    {
                        destinationMECodeVersion = new MECodeVersion();
                        destinationMECodeVersion.Name = sourceFeatureName;

                        if (splitValues.Count() <= 1)
                        {
                            break;
                        }

                        destinationMECodeVersion.Value = splitValues[1].Trim();
                        return;
                    }
                }
            }
        }

        public static void To(MECodeVersion sourceMECodeVersion, out METypes destinationType)
        {
            destinationType = METypes.Unknown;

            if (string.IsNullOrEmpty(sourceMECodeVersion.Name) ||
                string.IsNullOrWhiteSpace(sourceMECodeVersion.Name))
            {
                return;
            }

            if (string.IsNullOrEmpty(sourceMECodeVersion.Value) ||
                string.IsNullOrWhiteSpace(sourceMECodeVersion.Value))
            {
                return;
            }

            if (string.Compare(sourceMECodeVersion.Name, "MEBx Version", true, System.Globalization.CultureInfo.InvariantCulture) != 0)
            {
                return;
            }

            if (string.Compare(sourceMECodeVersion.Value, "0.0.0.0000", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
            {
                destinationType = METypes.Consumer;
                return;
            }

            destinationType = METypes.Corporate;
        }

        // [Consumer ME 11.x Driver] 10.1.16.216
        // [Consumer ME 11.x Firmware] 11.6.20.1214
        //
        // [Consumer ME 12.x Driver] 12.0.0.1147
        // [Consumer ME 12.x Firmware] 12.0.0.20
        //
        // [Corporate ME 12.x Driver] 12.0.0.1147
        // [Corporate ME 12.x Firmware] 12.0.0.20
        public static void To(List<MECodeVersion> sourceMECodeVersions, out MEVersionPair destinationData)
        {
            int searchIndex = 0;
            string firmwareVersionShortText = string.Empty;
            string driverVersionShortText = string.Empty;
            destinationData = null;

            if (sourceMECodeVersions.Count == 0)
            {
                return;
            }

            // FW Version: 12.0.0.20
            searchIndex = IndexOf("FW Version", sourceMECodeVersions);

            if (searchIndex >= 0)
            {
                firmwareVersionShortText = MEConverterBase.GetFirstPositionTextBySeparator(' ', sourceMECodeVersions[searchIndex].Value);
            }

            // MEI Driver Version: 12.0.0.1147
            searchIndex = IndexOf("MEI Driver Version", sourceMECodeVersions);

            if (searchIndex >= 0)
            {
                driverVersionShortText = MEConverterBase.GetFirstPositionTextBySeparator(' ', sourceMECodeVersions[searchIndex].Value);
            }

            destinationData = new MEVersionPair();

            if (!string.IsNullOrEmpty(firmwareVersionShortText) &&
                !string.IsNullOrWhiteSpace(firmwareVersionShortText))
            {
                destinationData.Firmware = new System.Version(firmwareVersionShortText);
            }
            else
            {
                destinationData.Firmware = new System.Version(0, 0, 0, 0);
            }

            if (!string.IsNullOrEmpty(driverVersionShortText) &&
                !string.IsNullOrWhiteSpace(driverVersionShortText))
            {
                destinationData.Driver = new System.Version(driverVersionShortText);
            }
            else
            {
                destinationData.Driver = new System.Version(0, 0, 0, 0);
            }
        }

        public static int IndexOf(string targetFeatureName, List<MECodeVersion> sourceMECodeVersion)
        {
            // Returns the index of the first entry whose Name contains the target, ignoring case,
            // or -1. Because it is a substring match, "Version" would already match a "MEBx
            // Version" entry at index 0. A blank target or an empty list returns -1.
            int validIndex = -1;

            if (string.IsNullOrEmpty(targetFeatureName) ||
                string.IsNullOrWhiteSpace(targetFeatureName))
            {
                return validIndex;
            }

            if (sourceMECodeVersion.Count == 0)
            {
                return validIndex;
            }

            for (int i = 0; i < sourceMECodeVersion.Count; i++)
            {
                if (sourceMECodeVersion[i].Name.IndexOf(targetFeatureName, System.StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    validIndex = i;
                    break;
                }
            }

            return validIndex;
        }

        public static int CompareTo(string versionTextA, string versionTextB)
        {
            int result = 0;

            // An empty text sorts as newer than any version, in either argument order, rather
            // than throwing; two empty texts are equal.
            if (string.IsNullOrEmpty(versionTextA) ||
                string.IsNullOrWhiteSpace(versionTextA))
            {
                result = (string.IsNullOrEmpty(versionTextB) || string.IsNullOrWhiteSpace(versionTextB)) ? 0 : 1;
                return result;
            }

            if (string.IsNullOrEmpty(versionTextB) ||
                string.IsNullOrWhiteSpace(versionTextB))
            {
                result = -1;
                return result;
            }

            string versionShortTextA = string.Empty;
            string versionShortTextB = string.Empty;
            versionShortTextA = MEConverterBase.GetFirstPositionTextBySeparator(' ', versionTextA);
            versionShortTextB = MEConverterBase.GetFirstPositionTextBySeparator(' ', versionTextB);
            System.Version versionA = new System.Version(versionShortTextA);
            System.Version versionB = new System.Version(versionShortTextB);

            result = versionA.CompareTo(versionB);
            return result;
        }
    }

    /// <summary>
    /// Wraps the MEInfo tool and queries one feature per run with -FEAT.
    /// </summary>
    public class MEInfoInspection : MEConsoleBase
    {
        private static MEInfoInspection m_instance;
        private const string TXT_ROOT_FOLDER_NAME = "MEInfo";

        private const string TXT_CMD_EXE_NAME_X86 = "MEInfoWin.exe";
        private const string TXT_CMD_EXE_NAME_X64 = "MEInfoWin64.exe";
        private const string TXT_CMD_OPT_FEATURE = "-FEAT";

        private const string TXT_FEATURE_NAME_MEBX_VERSION = "MEBx Version";
        private const string TXT_FEATURE_NAME_FW_VERSION = "FW Version";
        private const string TXT_FEATURE_NAME_LMS_VERSION = "LMS Version";
        private const string TXT_FEATURE_NAME_MEI_DRIVER_VERSION = "MEI Driver Version";

        public MEInfoInspection()
        {
            string validateFilePath = string.Empty;
            IsSupported = false;
            FilePath = string.Empty;

            RetrieveFilePath(
                TXT_ROOT_FOLDER_NAME,
                TXT_CMD_EXE_NAME_X86,
                TXT_CMD_EXE_NAME_X64,
                out validateFilePath);

            FilePath = validateFilePath;

            if (!System.IO.File.Exists(validateFilePath))
            {
                return;
            }

            IsSupported = true;
        }

        public static MEInfoInspection Instance
        {
            // The first access creates the object and runs the path lookup in its constructor;
            // every later access reuses that object.
            get { return m_instance ?? (m_instance = new MEInfoInspection()); }
        }

        // MEBx Version: 0.0.0.0000
        // MEFWCapsSku: 0000 0020
        //
        // Mobile Version = 0
        // Corporate Version = 1
        // Embedded Version = 2
        // Small Business Technology (SBT) = 3
        // No AMT (AMT Lite) = 4
        // AMT Premium (Ignition) = 5
        // UMA = 6
        // Server (12MB) = 8
        // Server (16MB) = 12
        // Consumer version = 40
        // Internal = 255.
        //
        // LMS Version: 1.3.1.0
        //
        // LMS Version: 2.0.0.0 AMT
        //
        // LMS Version: N/A
        //
        // FW Version: 12.0.0.20
        //
        // MEI Driver Version: 12.0.0.1147
        //
        // Collects MEBx Version, FW Version, LMS Version, MEI Driver Version
        //
        public bool ReadCodeVersion(ref List<MECodeVersion> pCurrentMECodeVersions)
        {
            // A null list returns false and is left alone. Any other list is cleared first, so an
            // unsupported tool leaves it empty. The tool then runs four times, once per feature,
            // in the order MEBx, FW, LMS and MEI driver. Features that are not found are skipped,
            // so the order is fixed but entries may be absent. The result is true when at least
            // one entry was added.
            bool bResult = false;
            MECodeVersion meBxCodeVersion = null;
            MECodeVersion fwCodeVersion = null;
            MECodeVersion lmsCodeVersion = null;
            MECodeVersion meiCodeVersion = null;

            if (pCurrentMECodeVersions == null)
            {
                return bResult;
            }

            if (pCurrentMECodeVersions.Count > 0)
            {
                pCurrentMECodeVersions.Clear();
            }

            if (!IsSupported)
            {
                return bResult;
            }

            RetrievePlatformSetting(TXT_FEATURE_NAME_MEBX_VERSION, out meBxCodeVersion);

            if (meBxCodeVersion != null)
            {
                pCurrentMECodeVersions.Add(meBxCodeVersion);
            }

            RetrievePlatformSetting(TXT_FEATURE_NAME_FW_VERSION, out fwCodeVersion);

            if (fwCodeVersion != null)
            {
                pCurrentMECodeVersions.Add(fwCodeVersion);
            }

            RetrievePlatformSetting(TXT_FEATURE_NAME_LMS_VERSION, out lmsCodeVersion);

            if (lmsCodeVersion != null)
            {
                pCurrentMECodeVersions.Add(lmsCodeVersion);
            }

            RetrievePlatformSetting(TXT_FEATURE_NAME_MEI_DRIVER_VERSION, out meiCodeVersion);

            if (meiCodeVersion != null)
            {
                pCurrentMECodeVersions.Add(meiCodeVersion);
            }

            bResult = pCurrentMECodeVersions.Count > 0;
            return bResult;
        }

        /// <summary>
        /// Gives null when the feature name is blank, the executable is reported missing, or the
        /// output fails MEInfoConverter.IsSuccess. The error text from that check is discarded.
        /// </summary>
        private void RetrievePlatformSetting(
            string sourceFeatureName,
            out MECodeVersion destinationMECodeVersion)
        {
            Norrano.SystemManagement.AppProcessRedirection appProcessRedirection = null;
            string optionText = string.Empty;
            string standardOutputText = string.Empty;
            string standardErrorText = string.Empty;
            string errorText = string.Empty;
            destinationMECodeVersion = null;

            if (string.IsNullOrEmpty(sourceFeatureName) ||
                string.IsNullOrWhiteSpace(sourceFeatureName))
            {
                return;
            }

            appProcessRedirection = new Norrano.SystemManagement.AppProcessRedirection();
            appProcessRedirection.FilePath = FilePath;

            if (!appProcessRedirection.IsExist)
            {
                return;
            }

            // The feature name is quoted because every name used here contains a space, for
            // example: -FEAT "FW Version".
            optionText = string.Format("{0} \"{1}\"", TXT_CMD_OPT_FEATURE, sourceFeatureName);
            appProcessRedirection.Start(true, optionText, out standardOutputText, out standardErrorText);

            if (!MEInfoConverter.IsSuccess(standardOutputText, out errorText))
            {
                return;
            }

            // This can still leave the output null when the output contains no line with the
            // feature name and a colon.
            MEInfoConverter.To(sourceFeatureName, standardOutputText, out destinationMECodeVersion);
        }
    }

    public static class MEUpdateSelectionConverter
    {
        // Driver 12.0.0.1147
        // Firmware 12.0.0.20
        public static void Parse(
            MEVersionPair sourceCurrentMEVersionPair,
            MEVersionPair sourceNewMEVersionPair,
            out MEUpdateSelections pNewMEUpdateSelection,
            out MEVersionCompareStates pNewDriverVersionCompareResult,
            out MEVersionCompareStates pNewFirmwareVersionCompareResult)
        {
            bool bMustUpdateFirmware = false;
            pNewMEUpdateSelection = MEUpdateSelections.None;
            pNewDriverVersionCompareResult = MEVersionCompareStates.None;
            pNewFirmwareVersionCompareResult = MEVersionCompareStates.None;

            bool bMustUpdateDriver = ParseUpdateTargetFlag(
                sourceCurrentMEVersionPair.Driver,
                sourceNewMEVersionPair.Driver,
                out pNewDriverVersionCompareResult);

            bMustUpdateFirmware = ParseUpdateTargetFlag(
                sourceCurrentMEVersionPair.Firmware,
                sourceNewMEVersionPair.Firmware,
                out pNewFirmwareVersionCompareResult);

            if (bMustUpdateDriver && bMustUpdateFirmware)
            {
                pNewMEUpdateSelection = MEUpdateSelections.Both;
                return;
            }

            if (bMustUpdateFirmware)
            {
                pNewMEUpdateSelection = MEUpdateSelections.Firmware;
            }
        }

        private static bool ParseUpdateTargetFlag(
            System.Version sourceCurrentVersion,
            System.Version sourceNewVersion,
            out MEVersionCompareStates pNewCompareResult)
        {
            bool bNeedUpdate = false;
            pNewCompareResult = MEVersionCompareStates.None;

            pNewCompareResult = ParseMajorVersion(sourceCurrentVersion, sourceNewVersion);

            if (pNewCompareResult == MEVersionCompareStates.Same)
            {
                bNeedUpdate = sourceCurrentVersion.CompareTo(sourceNewVersion) < 0;
            }

            return bNeedUpdate;
        }

        private static MEVersionCompareStates ParseMajorVersion(System.Version sourceVersionA, System.Version sourceVersionB)
        {
            // In Parse's calls, A is the current version and B the new one. The result describes A
            // relative to B and looks at the Major component only.
            MEVersionCompareStates newCompareResult = MEVersionCompareStates.None;
            System.Version zeroVersion = new System.Version(0, 0, 0, 0);

            if (sourceVersionA.CompareTo(zeroVersion) == 0)
            {
                return newCompareResult;
            }

            if (sourceVersionB.CompareTo(zeroVersion) == 0)
            {
                return newCompareResult;
            }

            if (sourceVersionA.Major > sourceVersionB.Major)
            {
                newCompareResult = MEVersionCompareStates.MarjorVersionNewerThan;
            }
            else if (sourceVersionA.Major < sourceVersionB.Major)
            {
                newCompareResult = MEVersionCompareStates.MajorVersionOlderThan;
            }
            else
            {
                newCompareResult = MEVersionCompareStates.Same;
            }

            return newCompareResult;
        }
    }

    /// <summary>
    /// Driver and firmware versions of one system or one package. Both properties are null until
    /// set, but MEInfoConverter.To(List) always sets both when it creates a pair.
    /// </summary>
    public class MEVersionPair
    {
        // 8.0.0.1460
        // Driver Version: 2, Build: 12, Hotfix: 12, Incremental: 35
        public System.Version Driver { get; set; }

        // FW Version: 8.0.0.1262
        // Firmware Version: 2, Build: 12, Hotfix: 12, Incremental: 35
        public System.Version Firmware { get; set; }

        /// <summary>
        /// The copy shares the two System.Version objects. Version has no setters, so neither copy
        /// can change a version the other holds; only reassigning a property differs between them.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
