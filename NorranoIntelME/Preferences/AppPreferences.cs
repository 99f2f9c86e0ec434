/*
 * Loads application details from AppInfo.xml in the working directory into a singleton: a header,
 * a version and lists of supported and unsupported processor code names. AppPreferences'
 * constructor makes an empty AppInformation, has AppInformationFile.Read fill it through
 * XmlGenerater and copies its members. When reading fails, the built-in title and version
 * constants stand in. AppInformationFile.Write replaces the file by deleting it and serializing
 * the given object.
 */
using System;
using System.Collections.Generic;
using Norrano.Xml;

using System.IO;
using Norrano.SystemManagement;
using Norrano.Processor.Intel;

namespace Norrano.IntelME.Preferences
{
    // default xml
    public class AppInformation
    {
        /// <summary>
        /// New objects start with empty strings and empty lists, so a failed read still leaves the
        /// lists non-null.
        /// </summary>
        public AppInformation()
        {
            this.Header = string.Empty;
            this.Version = string.Empty;
            this.ProcessorSupportList = new List<IntelCodeNames>();
            this.ProcessorUnsupportedList = new List<IntelCodeNames>();
        }

        public string Header { get; set; }
        public string Version { get; set; }
        public List<IntelCodeNames> ProcessorSupportList { get; set; }
        public List<IntelCodeNames> ProcessorUnsupportedList { get; set; }
    }

    // default file access
    public class AppInformationFile : XmlBaseFile
    {
        /// <summary>
        /// Fallback header and version, used when AppInfo.xml can't be read.
        /// </summary>
        private const string TXT_APP_TITLE = "Norrano Intel ME Critical FW Update";
        private const string TXT_APP_VERSION = "B17.1213.1";


        /// <summary>
        /// With an empty path Write throws FileNotFoundException.
        /// </summary>
        public AppInformationFile()
            : this(string.Empty)
        {
        }

        public AppInformationFile(string filePath)
            : base()
        {
            this.FilePath = filePath;
        }

        /// <summary>
        /// The constants are written into the caller's object first. A successful deserialization
        /// then replaces the whole object through the ref parameter, so header, version and lists
        /// all come from the file. If deserialization throws, the caller keeps its original object
        /// with the constants in place and its lists untouched.
        /// </summary>
        public void Read(ref AppInformation pCurrentAppInformation)
        {
            if (pCurrentAppInformation == null)
                return;

            // initailize value
            {

                pCurrentAppInformation.Header = TXT_APP_TITLE;
                pCurrentAppInformation.Version = TXT_APP_VERSION;
            }           

            try
            {
                pCurrentAppInformation = XmlGenerater.SerializeObjectFromXML<AppInformation>(this.FilePath);
            }
            catch
            {
                // edit the content for appInformation
                pCurrentAppInformation.Header = TXT_APP_TITLE;
                pCurrentAppInformation.Version = TXT_APP_VERSION;
            }
        }

        /// <summary>
        /// A null object does nothing and a blank path throws FileNotFoundException. An existing
        /// file is deleted before serializing, so if serialization then fails the file is gone.
        /// </summary>
        public void Write(AppInformation newAppInformation)
        {
            if (newAppInformation == null)
                return;

            if (string.IsNullOrEmpty(this.FilePath) || string.IsNullOrWhiteSpace(this.FilePath))
            {
                throw new FileNotFoundException();
            }

            if ((File.Exists(this.FilePath) == true))
            {
                File.Delete(this.FilePath);
            }

            XmlGenerater.SerializeObjectToXML<AppInformation>(newAppInformation, this.FilePath);
        }


    }

    // pattern singleton access
    public class AppPreferences
    {
        #region instance datas
        private static AppPreferences m_instance = null;
        #endregion
        #region constructor
        /// <summary>
        /// Each construction reads the file again; Instance makes this happen once.
        /// </summary>
        public AppPreferences()
        {
            // appInfo
            {

                AppInformation _defaultAppInformation = null;
                string _defaultConfigurationFilePath = string.Empty; // default
                AppInformationFile _appInformationFile = null;
                

                {
                    _defaultConfigurationFilePath = Path.Combine(WorkingDirectory.GetCurrentDirectory(true), "AppInfo.xml");
                }

                _appInformationFile = new AppInformationFile(_defaultConfigurationFilePath);
                

                // create default value
                // memory
                {
                    _defaultAppInformation = new AppInformation();
                }

                // read file
                _appInformationFile.Read(ref _defaultAppInformation);

                // update to singleton instance
                {
                    this.Header = _defaultAppInformation.Header;
                    this.Version = _defaultAppInformation.Version;
                }

                // The lists are taken by reference, not copied, from the object Read produced.
                this.ProcessorSupportList = _defaultAppInformation.ProcessorSupportList;

                this.ProcessorUnsupportedList = _defaultAppInformation.ProcessorUnsupportedList;

            }

        }
        #endregion

        #region methods
        public static AppPreferences Instance
        {
            get
            {
                // Built on first access and reused afterwards.
                return m_instance ?? (m_instance = new AppPreferences());
            }
        }
        #endregion

        #region properties
        public string Header{ get; set;}
        public string Version { get; set;}
        public List<IntelCodeNames> ProcessorSupportList { get; set; }
        public List<IntelCodeNames> ProcessorUnsupportedList { get; set; }
        #endregion
    }
}
