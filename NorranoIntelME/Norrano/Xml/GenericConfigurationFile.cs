using System.IO;

namespace Norrano.Xml
{
    /// <summary>
    /// An XML file holding one object of type T.
    /// </summary>
    public class GenericConfigurationFile<T> : XmlBaseFile
    {
        public GenericConfigurationFile()
            : this(string.Empty)
        {
        }

        public GenericConfigurationFile(string filePath)
            : base()
        {
            this.FilePath = filePath;
        }

        public bool Exists
        {
            get
            {
                return (string.IsNullOrWhiteSpace(this.FilePath) == false) && File.Exists(this.FilePath);
            }
        }

        /// <summary>
        /// Returns false, leaving the caller's object as it was, when the file cannot be read.
        /// </summary>
        public bool Read(ref T pCurrentData)
        {
            try
            {
                pCurrentData = XmlGenerater.SerializeObjectFromXML<T>(this.FilePath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public void Write(T newData)
        {
            XmlGenerater.SerializeObjectToXML<T>(newData, this.FilePath);
        }
    }
}
