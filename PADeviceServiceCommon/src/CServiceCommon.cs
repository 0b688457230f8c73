/*
 * Maps each settings kind to a fixed XML file name and routes its Check, Read and Write wrappers
 * to a few generic helpers that do the work with XmlSerializer. Single-object settings are read
 * into the caller's own instance by copying public fields; list settings are appended to the
 * caller's CARRAYLIST and are written by casting each element to the record type. The read and
 * write helpers catch every exception, put its message in oException and return false, so callers
 * must test the result. Agent service properties have only check and read here.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace PADeviceServiceCommon
{
    /// <summary>
    /// Checks, reads and writes the settings files that the manager writes and the services read,
    /// one XML file each in the folder passed in. On a false return oException holds the error
    /// (an empty string when the file is only missing).
    /// </summary>
    public class CServiceCommon
    {
        /// <summary>
        /// File names are joined to the caller's folder with Path.Combine; renaming one means files
        /// already written under the old name are no longer found.
        /// </summary>
        private const string sServiceOptionsFile = "ServiceOptions.xml";
        private const string sNetworkConnectionPropertyFile = "NetworkConnectionProperties.xml";
        private const string sDeviceConnectionPropertiesFile = "DeviceConnectionProperties.xml";
        private const string sCamerasPropertiesFile = "CamerasProperties.xml";
        private const string sStaticIDPropertiesFile = "StaticIDProperties.xml";

        public bool CheckServiceOptionsFileExist(string sPath, ref object oException)
        {
            return CheckFileExist(sPath, sServiceOptionsFile, ref oException);
        }

        /// <summary>
        /// cServiceOptions must be an existing instance; its public fields are overwritten only
        /// after the whole file has deserialized.
        /// </summary>
        public bool ReadServiceOptionsFile(string sPath, CServiceOptions cServiceOptions, ref object oException)
        {
            return ReadObject(sPath, sServiceOptionsFile, cServiceOptions, ref oException);
        }

        /// <summary>
        /// Writes the whole object, replacing the previous file.
        /// </summary>
        public bool WriteServiceOptionsFile(string sPath, CServiceOptions cServiceOptions, ref object oException)
        {
            return WriteFile(sPath, sServiceOptionsFile, cServiceOptions, ref oException);
        }

        public bool CheckNetworkConnectionPropertyFileExist(string sPath, ref object oException)
        {
            return CheckFileExist(sPath, sNetworkConnectionPropertyFile, ref oException);
        }

        public bool ReadNetworkConnectionPropertyFile(string sPath, CNetworkConnectionProperties cProperties, ref object oException)
        {
            return ReadObject(sPath, sNetworkConnectionPropertyFile, cProperties, ref oException);
        }

        public bool WriteNetworkConnectionPropertyFile(string sPath, CNetworkConnectionProperties cProperties, ref object oException)
        {
            return WriteFile(sPath, sNetworkConnectionPropertyFile, cProperties, ref oException);
        }

        public bool CheckDeviceConnectionPropertiesFileExist(string sPath, ref object oException)
        {
            return CheckFileExist(sPath, sDeviceConnectionPropertiesFile, ref oException);
        }

        /// <summary>
        /// Records are appended, not replaced, so reading into a list that already holds records
        /// duplicates them.
        /// </summary>
        public bool ReadDeviceConnectionPropertiesFile(string sPath, CARRAYLIST listProperties, ref object oException)
        {
            return ReadList<CDeviceConnectionProperties>(sPath, sDeviceConnectionPropertiesFile, listProperties, ref oException);
        }

        /// <summary>
        /// Every element of listProperties must be a CDeviceConnectionProperties.
        /// </summary>
        public bool WriteDeviceConnectionPropertiesFile(string sPath, CARRAYLIST listProperties, ref object oException)
        {
            return WriteList<CDeviceConnectionProperties>(sPath, sDeviceConnectionPropertiesFile, listProperties, ref oException);
        }

        public bool CheckCamerasPropertiesFileExist(string sPath, ref object oException)
        {
            return CheckFileExist(sPath, sCamerasPropertiesFile, ref oException);
        }

        public bool ReadCamerasPropertiesFile(string sPath, CARRAYLIST listProperties, ref object oException)
        {
            return ReadList<CCamerasProperties>(sPath, sCamerasPropertiesFile, listProperties, ref oException);
        }

        public bool WriteCamerasPropertiesFile(string sPath, CARRAYLIST listProperties, ref object oException)
        {
            return WriteList<CCamerasProperties>(sPath, sCamerasPropertiesFile, listProperties, ref oException);
        }

        public bool CheckStaticIDPropertiesFileExist(string sPath, ref object oException)
        {
            return CheckFileExist(sPath, sStaticIDPropertiesFile, ref oException);
        }

        public bool ReadStaticIDPropertiesFile(string sPath, CARRAYLIST listProperties, ref object oException)
        {
            return ReadList<CStaticIDProperties>(sPath, sStaticIDPropertiesFile, listProperties, ref oException);
        }

        public bool WriteStaticIDPropertiesFile(string sPath, CARRAYLIST listProperties, ref object oException)
        {
            return WriteList<CStaticIDProperties>(sPath, sStaticIDPropertiesFile, listProperties, ref oException);
        }

        private const string sAgentServicePropertiesFile = "AgentServiceProperties.xml";

        public bool CheckAgentServicePropertiesFileExist(string sPath, ref object oException)
        {
            return CheckFileExist(sPath, sAgentServicePropertiesFile, ref oException);
        }

        public bool ReadAgentServicePropertiesFile(string sPath, CAgentServiceProperties cProperties, ref object oException)
        {
            return ReadObject(sPath, sAgentServicePropertiesFile, cProperties, ref oException);
        }

        /// <summary>
        /// Only existence is tested; the file may still fail to read.
        /// </summary>
        private bool CheckFileExist(string sPath, string sFileName, ref object oException)
        {
            // On true, oException is left as it was.
            if (File.Exists(Path.Combine(sPath, sFileName)))
            {
                return true;
            }
            oException = "";
            return false;
        }

        /// <summary>
        /// Reads one object from the file and copies its fields into the object passed in.
        /// </summary>
        private bool ReadObject<T>(string sPath, string sFileName, T oTarget, ref object oException)
        {
            T oRead = default(T);
            // XmlSerializer builds a new instance with the default constructor, so elements
            // missing from the file keep the class defaults; a network file without
            // usServerPortForClient yields 7001.
            if (!ReadFile(sPath, sFileName, ref oRead, ref oException))
            {
                return false;
            }
            // GetFields returns public fields only, so only settings held in public fields are
            // copied; oTarget must not be null.
            foreach (FieldInfo fieldInfo in typeof(T).GetFields())
            {
                fieldInfo.SetValue(oTarget, fieldInfo.GetValue(oRead));
            }
            return true;
        }

        /// <summary>
        /// Reads the records of the file and appends them to the list passed in.
        /// </summary>
        private bool ReadList<T>(string sPath, string sFileName, CARRAYLIST listTarget, ref object oException)
        {
            // The file's root is a serialized array of T, the form WriteList produces.
            T[] arrRead = null;
            if (!ReadFile(sPath, sFileName, ref arrRead, ref oException))
            {
                return false;
            }
            // An empty array appends nothing and still returns true.
            foreach (T oRecord in arrRead)
            {
                listTarget.Add(oRecord);
            }
            return true;
        }

        private bool WriteList<T>(string sPath, string sFileName, CARRAYLIST listSource, ref object oException)
        {
            // The cast runs outside WriteFile's try, so an element of another type, or a null
            // list, throws to the caller instead of returning false.
            T[] arrRecords = Array.ConvertAll(listSource.ReadAll(), oRecord => (T)oRecord);
            return WriteFile(sPath, sFileName, arrRecords, ref oException);
        }

        private bool ReadFile<T>(string sPath, string sFileName, ref T oRead, ref object oException)
        {
            try
            {
                // FileShare.ReadWrite lets the file be opened while another process has it open
                // for writing; a missing file throws here, so unlike CheckFileExist oException
                // gets a non-empty message.
                using (FileStream fileStream = new FileStream(Path.Combine(sPath, sFileName), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // Malformed XML or a root element that does not match T throws
                    // InvalidOperationException, which is caught below.
                    oRead = (T)new XmlSerializer(typeof(T)).Deserialize(fileStream);
                }
                return true;
            }
            catch (Exception exception)
            {
                oException = exception.Message;
                return false;
            }
        }

        private bool WriteFile<T>(string sPath, string sFileName, T oSource, ref object oException)
        {
            try
            {
                // FileMode.Create replaces the content of an existing file; a missing folder is
                // not created, so it throws and the method returns false with its message.
                using (FileStream fileStream = new FileStream(Path.Combine(sPath, sFileName), FileMode.Create, FileAccess.Write))
                {
                    new XmlSerializer(typeof(T)).Serialize(fileStream, oSource);
                }
                return true;
            }
            catch (Exception exception)
            {
                oException = exception.Message;
                return false;
            }
        }
    }
}
