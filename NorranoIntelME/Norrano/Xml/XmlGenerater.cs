/*
 * Converts one object of type T to and from an XML file with XmlSerializer;
 * GenericConfigurationFile calls both and turns a failed read into false.
 */
using System.IO;
using System.Xml.Serialization;

namespace Norrano.Xml
{
    /// <summary>
    /// XmlSerializer to and from a file. Reading a missing or broken file throws.
    /// </summary>
    public static class XmlGenerater
    {
        public static T SerializeObjectFromXML<T>(string filePath)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            // ReadWrite sharing lets the file be read while another writer has it open; a
            // half-written file then throws when it is deserialised.
            using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return (T)serializer.Deserialize(stream);
            }
        }

        public static void SerializeObjectToXML<T>(T sourceObject, string filePath)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            // Create truncates an existing file.
            using (FileStream stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                serializer.Serialize(stream, sourceObject);
            }
        }
    }
}
