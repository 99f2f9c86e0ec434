/*
 * Gives shared access to the hot-fix XML file, HotFix/MeHotFix.xml under
 * WorkingDirectory.GetCurrentDirectory(true). Each class builds that path once in its constructor
 * and leaves the parsing to GenericConfigurationFile. Its Instance property creates one object on
 * first use. MEHotFixPlatformPackageListFile reads the file as a list of platform packages.
 * MEHotFixPlatformPackageFile reads it as a single package and, being marked Obsolete with the
 * error flag set, can't be used anywhere without a compile error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Norrano.SystemManagement;
using Norrano.Xml;
using Norrano.Processor.Intel;


namespace Norrano.IntelME.HotFix
{
    [Obsolete("Not used anymore", true)]
    public class MEHotFixPlatformPackageFile 
    {
        #region Instance
        private static MEHotFixPlatformPackageFile m_instance = null;

        #endregion

        #region Constant
        private const string TXT_ROOT_FOLDER_NAME = "HotFix";
        private const string TXT_XML_NAME = "MeHotFix.xml";

        #endregion

        #region Members
        private GenericConfigurationFile<MEHotFixPlatformPackage> m_xmlFileManager = null;
        #endregion

        #region Constructor
        public MEHotFixPlatformPackageFile()
        {

            string _targetFilePath = string.Empty;

            {
                _targetFilePath = Path.Combine(
                    WorkingDirectory.GetCurrentDirectory(true),
                    TXT_ROOT_FOLDER_NAME,
                    TXT_XML_NAME);
            }

            this.m_xmlFileManager = new GenericConfigurationFile<MEHotFixPlatformPackage>(_targetFilePath);
        }
        #endregion

        #region Methods
        public static MEHotFixPlatformPackageFile Instance
        {
            get
            {
                // Built on first access and reused, so the path is fixed by the working directory
                // at that moment.
                return m_instance ?? (m_instance = new MEHotFixPlatformPackageFile());
            }
        }



        public string FilePath
        {
            get
            {
                if (this.m_xmlFileManager == null)
                    return string.Empty;

                return this.m_xmlFileManager.FilePath;
            }
        }

        public bool Exists
        {
            get
            {
                if (this.m_xmlFileManager == null)
                    return false;

                return this.m_xmlFileManager.Exists;
            }
        }

        /// <summary>
        /// Returns false and leaves the argument alone when it is null or the file is missing.
        /// Otherwise it returns what GenericConfigurationFile.Read returns, and the ref parameter
        /// lets that call hand back a different object.
        /// </summary>
        public bool Read(ref MEHotFixPlatformPackage pCurrentMEHotFixPlatformPackage)
        {
            bool result = false;

            // pointer check
            if (pCurrentMEHotFixPlatformPackage == null)
            {
                return result;
            }

            // file check, exist or not
            if (this.Exists == false)
            {
                return result;
            }

            // read from generic access
            result = this.m_xmlFileManager.Read(ref pCurrentMEHotFixPlatformPackage);
            return result;
        }
        #endregion

    }

    public class MEHotFixPlatformPackageListFile
    {
        #region Instance
        private static MEHotFixPlatformPackageListFile m_instance = null;

        #endregion

        #region Constant
        private const string TXT_ROOT_FOLDER_NAME = "HotFix";
        private const string TXT_XML_NAME = "MeHotFix.xml";

        #endregion

        #region Members
        /// <summary>
        /// Points at the same file as the single-package reader, but typed as a list of packages.
        /// </summary>
        private GenericConfigurationFile<List<MEHotFixPlatformPackage>> m_xmlFileManager = null;
        #endregion

        #region Constructor
        public MEHotFixPlatformPackageListFile()
        {

            string _targetFilePath = string.Empty;

            {
                _targetFilePath = Path.Combine(
                    WorkingDirectory.GetCurrentDirectory(true),
                    TXT_ROOT_FOLDER_NAME,
                    TXT_XML_NAME);
            }

            this.m_xmlFileManager = new GenericConfigurationFile<List<MEHotFixPlatformPackage>>(_targetFilePath);
        }
        #endregion

        #region Methods
        public static MEHotFixPlatformPackageListFile Instance
        {
            get
            {
                return m_instance ?? (m_instance = new MEHotFixPlatformPackageListFile());
            }
        }

        public string FilePath
        {
            get
            {
                if (this.m_xmlFileManager == null)
                    return string.Empty;

                return this.m_xmlFileManager.FilePath;
            }
        }

        /// <summary>
        /// False when there is no manager; otherwise the manager's own answer.
        /// </summary>
        public bool Exists
        {
            get
            {
                if (this.m_xmlFileManager == null)
                    return false;

                return this.m_xmlFileManager.Exists;
            }
        }

        /// <summary>
        /// The caller's list is emptied before the file check, so a missing file returns false with
        /// an empty list rather than the old entries; a null list returns false at once.
        /// </summary>
        public bool Read(ref List<MEHotFixPlatformPackage> pCurrentMEHotFixPlatformPackages)
        {
            bool result = false;

            // pointer check
            if (pCurrentMEHotFixPlatformPackages == null)
            {
                return result;
            }

            if (pCurrentMEHotFixPlatformPackages.Count > 0)
            {
                pCurrentMEHotFixPlatformPackages.Clear();
            }

            // file check, exist or not
            if (this.Exists == false)
            {
                return result;
            }

            // read from generic access
            result = this.m_xmlFileManager.Read(ref pCurrentMEHotFixPlatformPackages);
            return result;
        }
        #endregion

    }

}
