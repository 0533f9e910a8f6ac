/*
 * Turns objects into XML strings with XmlSerializer, optionally saving them to a file, and turns
 * XML from a file or a string back into objects of a given type. Serialization goes from object to
 * UTF-8 bytes in memory, then to a string, then to disk. Both deserializers turn the string into
 * UTF-8 bytes and parse them through CreateSafeReader. Serialization failures are logged and
 * return null, while deserialization failures reach the caller.
 */
using System;
using System.IO;
using UnityEngine;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

public class XMLSerializer {

    public XMLSerializer() {

    }

    /// <summary>
    /// Passes saveToFile as true, so the XML is both written to filePath and returned.
    /// </summary>
    public static string SerializeObject<T>(T pObject, string filePath)
    {
        return SerializeObject<T>(pObject, filePath, true);
    }

    public static string SerializeObject<T>(T pObject, string filePath, bool saveToFile)
    {
        try
        {
            string XmlizedString = null;
            MemoryStream memoryStream = new MemoryStream();

            // The serializer uses the runtime type of pObject, not T, so a derived object is
            // written with its own members. A null pObject throws here, which the outer catch logs
            // before returning null.
            XmlSerializer xs = new XmlSerializer(pObject.GetType());
            var xmlTextWriter = new System.Xml.XmlTextWriter(memoryStream, Encoding.UTF8);
            xs.Serialize(xmlTextWriter, pObject);

            // BaseStream is the same MemoryStream handed to the writer, so its bytes hold what
            // Serialize wrote.
            memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
            XmlizedString = UTF8ByteArrayToString(memoryStream.ToArray());

            // When saveToFile is false, filePath is ignored.
            if (saveToFile)
            {
                try
                {
                    // false overwrites any existing file. WriteLine adds a trailing newline after
                    // the XML. The file is closed even when writing fails.
                    using (StreamWriter writer = new StreamWriter(filePath, false, Encoding.UTF8))
                    {
                        writer.WriteLine(XmlizedString);
                        writer.Flush();
                        writer.Close();
                    }
                }
                catch (Exception e)
                {
                    // A failed save is logged and returns null, as a failed serialization does.
                    Debug.LogError("Error at saving file: " + e.Message);
                    return null;
                }
            }

            return XmlizedString;
        }
        catch(Exception e)
        {
            Debug.LogError("Error at serializing object from xml: " + e.Message);
            return null;
        }
    }

    /// <summary>
    /// The file is read whole and closed before parsing starts.
    /// </summary>
    public static T DeserializeObject<T>(string filePath)
    {
        string data = string.Empty;
        try
        {
            using (StreamReader reader = new StreamReader(filePath))
            {
                data = reader.ReadToEnd();
                reader.Close();
            }
        }
        catch (Exception e)
        {
            // A read failure is logged and thrown on to the caller, as are exceptions from
            // Deserialize, which are not caught in this method.
            Debug.LogError("Error at reading file: " + filePath + " " + e.Message);
            throw;
        }

        XmlSerializer xs = new XmlSerializer(typeof(T));
        MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(data));

        return (T)xs.Deserialize(CreateSafeReader(memoryStream));
    }

    /// <summary>
    /// Nothing is caught or logged here, so malformed XML throws straight to the caller.
    /// </summary>
    public static T DeserializeObjectFromText<T>(string data) {

        MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(data));
        XmlSerializer xs = new XmlSerializer(typeof(T));
        return (T)xs.Deserialize(CreateSafeReader(memoryStream));
    }

    /// <summary>
    /// With XmlResolver set to null, external resources that the document references are not
    /// fetched.
    /// </summary>
    private static XmlReader CreateSafeReader(Stream stream)
    {
        XmlReaderSettings settings = new XmlReaderSettings();
        settings.XmlResolver = null;
        return XmlReader.Create(stream, settings);
    }

    private static string UTF8ByteArrayToString(Byte[] characters)
    {
        UTF8Encoding encoding = new UTF8Encoding();
        return encoding.GetString(characters);
    }

    private static Byte[] StringToUTF8ByteArray(string pXmlString)
    {
        UTF8Encoding encoding = new UTF8Encoding();
        return encoding.GetBytes(pXmlString);
    }
}
