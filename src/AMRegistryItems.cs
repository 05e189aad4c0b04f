/*
 * Reads and writes three string settings (notch table, storage device, storage area) under one
 * registry subkey through RegistryWorker. Each getter reads the registry on every call; when the
 * value is missing or empty, it writes the built-in default back and returns that default. Each
 * setter writes the registry first and then updates its static field.
 */
using Microsoft.Win32;
using System;
using System.IO;
namespace Talnonex.RegistryKit
{
    public sealed class AMRegistryItems
    {
        /// <summary>
        /// The private constructor blocks instances, so callers use only the static properties.
        /// </summary>
        private AMRegistryItems()
        {
        }

        const string APPLICATION_SUBKEY = @"Software\Talnonex\Silhouette 2000";      
        const string rDefaultNotchTable = "Notch Table";
        const string rDefaultStorageDevice = "Storage Device";
        const string rDefaultStorageArea = "Storage Area";
        const string rdefaultPathDisk = "Transfer Device";
        const string rdefaultPathFolder = "Transfer Path";
        const string DefaultNotchTable = "P-NOTCH";
        const string sil2000 = "sil2000.exe";//Silhouette 2000 Application
        const string SD = @"C:";//Default Device Drive
        const string SA = @"DATA70";//Name of the Notch Folder

        /// <summary>
        /// These fields hold the last value read or written, but the getters overwrite them from
        /// the registry on every call, so they never spare a registry read.
        /// </summary>
        private static string m_notchTable;
        private static string m_storageArea;
        private static string m_storageDevice;

        public static string NotchTable
        {
            get
            {
                m_notchTable = Convert.ToString(RegistryWorker.GetRegistryStringValue(APPLICATION_SUBKEY, rDefaultNotchTable));
                
                // Both null and empty count as unset, whichever one the conversion yields for an
                // absent value.
                if (string.IsNullOrEmpty(m_notchTable))
                {
                    // The default is stored before it is returned, so the next read finds
                    // "P-NOTCH" in the registry rather than an empty value.
                    RegistryWorker.SetRegistryValue(APPLICATION_SUBKEY, rDefaultNotchTable, DefaultNotchTable, Microsoft.Win32.RegistryValueKind.String);
                    m_notchTable = DefaultNotchTable;
                }
                return m_notchTable;
            }
            set
            {
                // If the registry write throws, the field keeps its old value; an empty string
                // stored here becomes the default again on the next read.
                RegistryWorker.SetRegistryValue(APPLICATION_SUBKEY, rDefaultNotchTable, value, RegistryValueKind.String);
                m_notchTable = value;
            }
        }
        public static string StorageDevice
        {
            get
            {
                m_storageDevice = Convert.ToString(RegistryWorker.GetRegistryStringValue(APPLICATION_SUBKEY, rDefaultStorageDevice));
                if (string.IsNullOrEmpty(m_storageDevice))
                {
                    // An unset device falls back to drive "C:" and stores it.
                    RegistryWorker.SetRegistryValue(APPLICATION_SUBKEY, rDefaultStorageDevice, SD, Microsoft.Win32.RegistryValueKind.String);
                    m_storageDevice = SD;
                }
                return m_storageDevice;
            }
            set
            {
                RegistryWorker.SetRegistryValue(APPLICATION_SUBKEY, rDefaultStorageDevice, value, RegistryValueKind.String);
                m_storageDevice = value;
            }
        }
        public static string StorageArea
        {
            get
            {
                m_storageArea = Convert.ToString(RegistryWorker.GetRegistryStringValue(APPLICATION_SUBKEY, rDefaultStorageArea));                
                if (string.IsNullOrEmpty(m_storageArea))
                {
                    // An unset storage area falls back to the "DATA70" folder name, which is
                    // stored the same way.
                    RegistryWorker.SetRegistryValue(APPLICATION_SUBKEY, rDefaultStorageArea, SA, Microsoft.Win32.RegistryValueKind.String);
                    m_storageArea = SA;
                }
                return m_storageArea;
            }
            set
            {
                RegistryWorker.SetRegistryValue(APPLICATION_SUBKEY, rDefaultStorageArea, value, RegistryValueKind.String);
                m_storageArea = value;
            }
        }
    } //AMRegistryItems
}
