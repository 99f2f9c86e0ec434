namespace Norrano.Xml
{
    /// <summary>
    /// Base of the XML settings files: the path of the file.
    /// </summary>
    public class XmlBaseFile
    {
        public XmlBaseFile()
        {
            this.FilePath = string.Empty;
        }

        public string FilePath { get; set; }
    }
}
