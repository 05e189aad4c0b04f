using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace Talnonex.RegistryKit
{
	#region Structs and enums

    public struct RegInitResult
    {
        private InitRegistryStatus registryInitializationStatus;
        private string registryInitializationMessage;

        public InitRegistryStatus RegistryInitializationStatus
        {
            get
            {
                return registryInitializationStatus;
            }
            set
            {
                registryInitializationStatus = value;
            }
        }

        public string RegistryInitializationMessage
        {
            get
            {
                return registryInitializationMessage;
            }
            set
            {
                registryInitializationMessage = value;
            }
        }
    }

	#endregion

	#region AMRegistryKit class
	public sealed class AMRegistryKit
	{
        private const string DEFAULT_APPL_INSTALL_PATH = @"SOFTWARE\Talnonex\Location\V8";
        private const string DCUExecutableName = "DCU.GUI.exe";

		private AMRegistryKit()
		{
		}

		#region Methods

		#region public methods

		public static RegInitResult InitRegistry()
		{
			return Init(null, false);
		}

		public static RegInitResult InitRegistry(string wrapperID)
		{
			return Init(wrapperID, false);
		}

		public static void ResetRegistry(string wrapperID)
		{
			Init(wrapperID, true);
		}
		#endregion

		private static RegInitResult Init(string WrapperID, bool reset)
		{
			RegInitResult Result = new RegInitResult();
            string registyXMLPath = DCURegistryItems.RegistryConfigPath;
            Result.RegistryInitializationMessage = registyXMLPath;

			try
			{
                if (!File.Exists(registyXMLPath))
				{
					Result.RegistryInitializationStatus = InitRegistryStatus.FileNotExists;
					return Result;
				}

				AMRegistryConfig initConfig;
				using (TextReader reader = new StreamReader(registyXMLPath))
				{
					XmlSerializer xmlSerializer = new XmlSerializer(typeof(AMRegistryConfig));
					initConfig = xmlSerializer.Deserialize(reader) as AMRegistryConfig;
				}

				AMRegistry registryElement = null;
				foreach (AMRegistryConfigRegKey regkey in initConfig.Items)
				{
					if ((WrapperID != null && regkey.name.Contains(WrapperID)) || WrapperID == null)
					{
						if (reset)
						{
							RegistryWorker.DeleteKey(regkey.regPath);
						}
						registryElement = new AMRegistry(regkey.regPath);
						foreach (AMRegistryConfigRegKeyRegValue regvalue in regkey.regValue)
						{
							registryElement.SetValue(regvalue.name,
									regvalue.regType, regvalue.valueType, regvalue.value, regvalue.separator, false);
						}
					}
                }

                Result.RegistryInitializationStatus = InitRegistryStatus.OK;
                return Result;
			}
			catch (Exception ex)
			{
                Console.Out.WriteLine(ex.ToString());
                Result.RegistryInitializationStatus = InitRegistryStatus.OtherError;
                return Result;
			}
		}

        public static string GetFolderExe(string exeFile)
        {
            return RegistryWorker.GetRegistryStringValue(DEFAULT_APPL_INSTALL_PATH, exeFile, RegistryWorker.RegisterGroupType.LocalMachine);
        }

        public static string GetPathExe(string exeFile)
        {
            string exeFolder = RegistryWorker.GetRegistryStringValue(DEFAULT_APPL_INSTALL_PATH, exeFile, RegistryWorker.RegisterGroupType.LocalMachine);
            if (!String.IsNullOrEmpty(exeFolder))
            {
                return exeFolder + exeFile;
            }
            return exeFolder;
        }

        public static string GetInstallationDrive()
        {
            string exePath = RegistryWorker.GetRegistryStringValue(DEFAULT_APPL_INSTALL_PATH, DCUExecutableName, RegistryWorker.RegisterGroupType.LocalMachine);
            return Path.GetPathRoot(exePath);
        }

		#endregion
	}
	#endregion

	#region RegistryWorker class
	public sealed class RegistryWorker
	{
		private RegistryWorker()
		{
		}

		#region Methods

		#region Private methods

		private static RegistryKey ReadRegistryKey(string key)
		{
			RegistryKey rkHKCU = Registry.CurrentUser;
			return rkHKCU.OpenSubKey(key);
		}

		#endregion

		#region Public methods

		public static object GetRegistryStringValue(string key, string subKey)
		{
			RegistryKey rkHKCU = Microsoft.Win32.Registry.CurrentUser;
			RegistryKey rkKey = rkHKCU.OpenSubKey(key);

			if (rkKey != null)
			{
				return rkKey.GetValue(subKey);
			}

			return null;
		}

        public static string GetRegistryStringValue(string key, string subKey, RegisterGroupType registerGroupType)
		{
			RegistryKey rkRoot = Registry.CurrentUser;
            if (registerGroupType == RegisterGroupType.LocalMachine)
                rkRoot = Registry.LocalMachine;
			RegistryKey rkKey = rkRoot.OpenSubKey(key);

			if (rkKey != null)
			{
				object regValue = rkKey.GetValue(subKey);
				return regValue != null ? regValue.ToString() : string.Empty;
			}

			return string.Empty;
		}

		public static void SetRegistryValue(string key, string subKey, object newValue,RegistryValueKind valueKind)
		{
			RegistryKey rkHKCU = Registry.CurrentUser;
			RegistryKey rkKey = Registry.CurrentUser.OpenSubKey(key, true);
			if (rkKey == null)
			{
				rkKey = rkHKCU.CreateSubKey(key);
			}
			rkKey.SetValue(subKey, newValue, valueKind);
		}

		public static void SetRegistryStringValue(string registryKey, string registrySubKey, object newRegistryValue, bool rewriteFlag)
		{
			RegistryKey rkHKCU = Registry.CurrentUser;
			RegistryKey rkKey = Registry.CurrentUser.OpenSubKey(registryKey, true);
			if (rkKey == null)
			{
				rkKey = rkHKCU.CreateSubKey(registryKey);
			}
			if ((rkKey.GetValue(registrySubKey) == null) | rewriteFlag)
			{
				rkKey.SetValue(registrySubKey, newRegistryValue);
			}
		}

		public static RegistryKey CreateNotExistingKey(string key, string subKey)
		{
			RegistryKey rkHKCU = Registry.CurrentUser;
			RegistryKey rkKey = Registry.CurrentUser.OpenSubKey(key, true);
			if (rkKey == null)
			{
				rkKey = rkHKCU.CreateSubKey(key);
			}
			if (rkKey.GetValue(subKey) == null)
			{
				rkKey.SetValue(subKey, "");
			}
			return rkKey;
		}

		public static void DeleteKey(string keyName)
		{
			RegistryKey rkHKCU = Registry.CurrentUser;
			rkHKCU.DeleteSubKeyTree(keyName, false);
		}

		#endregion
		#endregion
        public enum RegisterGroupType
        {
            CurrentUser = 0,
            LocalMachine = 1
        }
	}
	#endregion

	#region DCURegistryItems class
	public sealed class DCURegistryItems
	{
		#region Consts

        private const string TalnonexApplicationDataSubFolder = "\\Talnonex Technology\\Silhouette 2000\\Conversion";

        private const string DCUApplicationRegistryFolder = @"Software\Talnonex\Conversion\DCU";

        private const string DCUApplicationImportRegistryFolder = @"Software\Talnonex\Conversion\DCU\Import";

        private const string DCUApplicationExportRegistryFolder = @"Software\Talnonex\Conversion\DCU\Export";

        // Config file, DCU GUI uses the EXE folder path as the registry config.
        private const string DefaultGUIConfigXMLRegistryValue = "GUI Options Config";

        // DCU uses the EXE folder path as the registry config.
        private const string DefaultConfigXMLRegistryValue = "Registry Config";

        // DCU files export values.
        private const string DCUExportPathRegistryValue = @"DCU Export Path";

        // DCU files import values.
        private const string DCUImportPathRegistryValue = @"DCU Import Path";

        // Options tab.
        private const string DCUImportOptionsTabRegistryValue = @"DCU Import Options Tab";
        private const string DCUExportOptionsTabRegistryValue = @"DCU Export Options Tab";

        private const string DCUExportStorageRegistryValue = @"DCU Export Storage";
        private const string DCUImportStorageRegistryValue = @"DCU Import Storage";
        private const string DCUImportNotchTableRegistryValue = @"DCU Import Notch Table";
        private const string DCUExportNotchTableRegistryValue = @"DCU Export Notch Table";

        private const string FileImportTypeRegistryValue = @"DCU Import File Type";
        private const string FileExportTypeRegistryValue = @"DCU Export File Type";

        private const string ExportSaveFolderRegistryValue = @"ExportSavePath";
        private const string LogSaveFolderRegistryValue = @"LogSavePath";

        private const string DCULastConversionTypeRegistryValue = @"Last Conversion Type";
        private const string DCUOverwriteExistingValues = @"Overwrite Data";

        private const string RuleTableRegistryValue = @"Overwrite Rule Table if EXISTS";
        private const string RuleTableRegistryFolder = @"Software\Talnonex\Conversion\RuleTable\Import\ASTM";
        private const string DXFRuleTableRegistryValue = @"OverwriteRule";
        private const string DXFRuleTableRegistryFolder = @"Software\Talnonex\Conversion\Design\Import\StandardDXF-ASTM";

        private const string GeneralExportConversionRegistryFolder = @"Software\Talnonex\Conversion\Design\Export\General";
        private const string SendToMailRecipientRegistryValue = @"SendToMailRecipient";
        private const string SendToFTPServerRegistryValue = @"SendToFTPServer";
        private const string FTPHostNameRegistryValue = @"FTPHostName";
        private const string FTPUserNameRegistryValue = @"FTPUserName";
        private const string FTPPasswordRegistryValue = @"FTPPassword";
        private const string FTPDirRegistryValue = @"FTPDir";

        private const string DCUExecutableName = "DCU.GUI.exe";

        // "C:" value means root of specified drive.
        public const string SD = "C:";
        // "DATA70" value means root of specified directory.
        public const string SA = "DATA70";

        #endregion

        #region Const variables
        public const string DCUExportDefaultPath = "C:\\";
        public const string DCUImportDefaultPath = "C:\\";

        private const string RegistryConfigFile = "AMRegistryConfig.xml";
        private const string OptionsConfigFile = "OptionsConfig.xml";

        private const string DefaultImportFileType = "ASTM/AAMA (*.dxf)";
        private const string DefaultExportFileType = "ASTM (*.dxf)";

        private const string logs = "OptionLogs";	// This will be used for options logs.
        private const string reports = "ReportLogs";	// This will be used for reports logs.
		#endregion

		#region Private variables

		private static string m_LastImportFileType;
        private static string m_LastExportFileType;
        private static string m_exportSaveFolder;
        private static string m_GUIConfigXML;
        private static string m_RegConfigXML;
        private static string m_logSaveFolder;
        private static string m_DCUExportPath;
        private static string m_DCUImportPath;
        private static string m_DCUExportStorage;
        private static string m_DCUImportStorage;
        private static string m_DCULastConversionType;
        private static string m_DCUImportNotchTable;
        private static string m_DCUExportNotchTable;
        
        private static string m_DCUImportOptionsTab;
        private static string m_DCUExportOptionsTab;
		private static bool m_DCUOverwriteData;
		#endregion

		#region Ctor

		/// <summary>
		/// Default CTor
		/// </summary>
		private DCURegistryItems()
		{
		}
		#endregion

		#region Properties

        public static string DCUExportPath
        {
            get
            {
                m_DCUExportPath = Convert.ToString(RegistryWorker.GetRegistryStringValue(DCUApplicationExportRegistryFolder, DCUExportPathRegistryValue));

                if (String.IsNullOrEmpty(m_DCUExportPath))
                {
                    RegistryWorker.SetRegistryValue(DCUApplicationExportRegistryFolder, DCUExportPathRegistryValue, DCUExportDefaultPath, RegistryValueKind.String);
                    m_DCUExportPath = DCUExportDefaultPath;
                }

                return m_DCUExportPath;
            }
            set
            {
                RegistryWorker.SetRegistryValue(DCUApplicationExportRegistryFolder, DCUExportPathRegistryValue, value, RegistryValueKind.String);
                m_DCUExportPath = value;
            }
        }

        public static string DCUImportPath
        {
            get
            {
                m_DCUImportPath = Convert.ToString(RegistryWorker.GetRegistryStringValue(DCUApplicationImportRegistryFolder, DCUImportPathRegistryValue));

                if (String.IsNullOrEmpty(m_DCUImportPath))
                {
                    RegistryWorker.SetRegistryValue(DCUApplicationImportRegistryFolder, DCUImportPathRegistryValue, DCUImportDefaultPath, RegistryValueKind.String);
                    m_DCUImportPath = DCUImportDefaultPath;
                }

                return m_DCUImportPath;
            }
            set
            {
                RegistryWorker.SetRegistryValue(DCUApplicationImportRegistryFolder, DCUImportPathRegistryValue, value, RegistryValueKind.String);
                m_DCUImportPath = value;
            }
        }


        public static string DCUImportOptionsTab
        {
            get
            {
                m_DCUImportOptionsTab = Convert.ToString(RegistryWorker.GetRegistryStringValue(DCUApplicationImportRegistryFolder, DCUImportOptionsTabRegistryValue));
                return m_DCUImportOptionsTab;
            }
            set
            {
                RegistryWorker.SetRegistryValue(DCUApplicationImportRegistryFolder, DCUImportOptionsTabRegistryValue, value, RegistryValueKind.String);
                m_DCUImportOptionsTab = value;
            }
        }

        public static string DCUExportOptionsTab
        {
            get
            {
                m_DCUExportOptionsTab = Convert.ToString(RegistryWorker.GetRegistryStringValue(DCUApplicationExportRegistryFolder, DCUExportOptionsTabRegistryValue));
                return m_DCUExportOptionsTab;
            }
            set
            {
                RegistryWorker.SetRegistryValue(DCUApplicationExportRegistryFolder, DCUExportOptionsTabRegistryValue, value, RegistryValueKind.String);
                m_DCUExportOptionsTab = value;
            }
        }

        public static string DCUImportStorage
        {
            get
            {
                return Convert.ToString(RegistryWorker.GetRegistryStringValue(DCUApplicationImportRegistryFolder, DCUImportStorageRegistryValue));
            }
            set
            {
                RegistryWorker.SetRegistryValue(DCUApplicationImportRegistryFolder, DCUImportStorageRegistryValue, value, RegistryValueKind.String);
                m_DCUImportStorage = value;
            }
        }

        public static string DCUImportNotchTable
        {
            get
            {
                return Convert.ToString(RegistryWorker.GetRegistryStringValue(DCUApplicationImportRegistryFolder, DCUImportNotchTableRegistryValue));
            }
            set
            {
                RegistryWorker.SetRegistryValue(DCUApplicationImportRegistryFolder, DCUImportNotchTableRegistryValue, value, RegistryValueKind.String);
                m_DCUImportNotchTable = value;
            }
        }

        public static string DCUExportNotchTable
        {
            get
            {
                return Convert.ToString(RegistryWorker.GetRegistryStringValue(DCUApplicationExportRegistryFolder, DCUExportNotchTableRegistryValue));
            }
            set
            {
                RegistryWorker.SetRegistryValue(DCUApplicationExportRegistryFolder, DCUExportNotchTableRegistryValue, value, RegistryValueKind.String);
                m_DCUExportNotchTable = value;
            }
        }

        public static string DCUExportStorage
        {
            get
            {
                return Convert.ToString(RegistryWorker.GetRegistryStringValue(DCUApplicationExportRegistryFolder, DCUExportStorageRegistryValue));
            }
            set
            {
                RegistryWorker.SetRegistryValue(DCUApplicationExportRegistryFolder, DCUExportStorageRegistryValue, value, RegistryValueKind.String);
                m_DCUExportStorage = value;
            }
        }

        public static string ExportSaveFolder
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + TalnonexApplicationDataSubFolder;
            }
            set
            {
                RegistryWorker.SetRegistryValue(DCUApplicationRegistryFolder, ExportSaveFolderRegistryValue, value, RegistryValueKind.String);
                m_exportSaveFolder = value;
            }
        }

        public static string DCULastConversionType
        {
            get
            {
                m_DCULastConversionType = Convert.ToString(RegistryWorker.GetRegistryStringValue(DCUApplicationRegistryFolder, DCULastConversionTypeRegistryValue));

                return m_DCULastConversionType;
            }
            set
            {
                RegistryWorker.SetRegistryValue(DCUApplicationRegistryFolder, DCULastConversionTypeRegistryValue, value, RegistryValueKind.String);
                m_DCULastConversionType = value;
            }
        }

        public static bool SendToMailRecipient
        {
            get
            {
                return Convert.ToBoolean(RegistryWorker.GetRegistryStringValue(GeneralExportConversionRegistryFolder, SendToMailRecipientRegistryValue));
            }
            set
            {
                RegistryWorker.SetRegistryStringValue(GeneralExportConversionRegistryFolder, SendToMailRecipientRegistryValue, value, true);
            }
        }

        public static bool SendToFTPServer
        {
            get
            {
                return Convert.ToBoolean(RegistryWorker.GetRegistryStringValue(GeneralExportConversionRegistryFolder, SendToFTPServerRegistryValue));
            }
            set
            {
                RegistryWorker.SetRegistryStringValue(GeneralExportConversionRegistryFolder, SendToFTPServerRegistryValue, value, true);
            }
        }

        public static string FTPHostName
        {
            get
            {
                return Convert.ToString(RegistryWorker.GetRegistryStringValue(GeneralExportConversionRegistryFolder, FTPHostNameRegistryValue));
            }
            set
            {
                RegistryWorker.SetRegistryStringValue(GeneralExportConversionRegistryFolder, FTPHostNameRegistryValue, value, true);
            }
        }

        public static string FTPUserName
        {
            get
            {
                return Convert.ToString(RegistryWorker.GetRegistryStringValue(GeneralExportConversionRegistryFolder, FTPUserNameRegistryValue));
            }
            set
            {
                RegistryWorker.SetRegistryStringValue(GeneralExportConversionRegistryFolder, FTPUserNameRegistryValue, value, true);
            }
        }

        public static string FTPPassword
        {
            get
            {
                return Convert.ToString(RegistryWorker.GetRegistryStringValue(GeneralExportConversionRegistryFolder, FTPPasswordRegistryValue));
            }
            set
            {
                RegistryWorker.SetRegistryStringValue(GeneralExportConversionRegistryFolder, FTPPasswordRegistryValue, value, true);
            }
        }

        public static string FTPDir
        {
            get
            {
                return Convert.ToString(RegistryWorker.GetRegistryStringValue(GeneralExportConversionRegistryFolder, FTPDirRegistryValue));
            }
            set
            {
                RegistryWorker.SetRegistryStringValue(GeneralExportConversionRegistryFolder, FTPDirRegistryValue, value, true);
            }
        }

        /// <summary>
        /// Property to get (and set) flag about if any existing rules table and files or 
        /// DXF rule table values will be overwritten if they exist.
        /// </summary>
        public static bool DCUOverwriteData
        {
            get
            {
                m_DCUOverwriteData = Convert.ToBoolean(RegistryWorker.GetRegistryStringValue(DCUApplicationRegistryFolder, DCUOverwriteExistingValues));

                return m_DCUOverwriteData;
            }
            set
            {
                // Set general overwrite data flag. 
                RegistryWorker.SetRegistryValue(DCUApplicationRegistryFolder, DCUOverwriteExistingValues, value, RegistryValueKind.DWord);

                // Set overwrite flag to rule table.
                RegistryWorker.SetRegistryValue(RuleTableRegistryFolder, RuleTableRegistryValue, Int32ToByteArray(Convert.ToInt32(value)), RegistryValueKind.Binary);

                // Set overwrite flag to DXF.
                RegistryWorker.SetRegistryValue(DXFRuleTableRegistryFolder, DXFRuleTableRegistryValue, value, RegistryValueKind.DWord);

                m_DCUOverwriteData = value;
            }
        }

        public static string DCULastImportFileType
        {
            get
            {
                m_LastImportFileType = Convert.ToString(RegistryWorker.GetRegistryStringValue(DCUApplicationImportRegistryFolder, FileImportTypeRegistryValue));

                if (String.IsNullOrEmpty(m_LastImportFileType))
                {
                    RegistryWorker.SetRegistryValue(DCUApplicationImportRegistryFolder, FileImportTypeRegistryValue, DefaultImportFileType, RegistryValueKind.String);
                    m_LastImportFileType = DefaultImportFileType;
                }

                return m_LastImportFileType;
            }
            set
            {
                RegistryWorker.SetRegistryValue(DCUApplicationImportRegistryFolder, FileImportTypeRegistryValue, value, RegistryValueKind.String);
                m_LastImportFileType = value;
            }
        }

        public static string DCULastExportFileType
        {
            get
            {
                m_LastExportFileType = Convert.ToString(RegistryWorker.GetRegistryStringValue(DCUApplicationExportRegistryFolder, FileExportTypeRegistryValue));

                if (String.IsNullOrEmpty(m_LastExportFileType))
                {
                    RegistryWorker.SetRegistryValue(DCUApplicationExportRegistryFolder, FileExportTypeRegistryValue, DefaultExportFileType, RegistryValueKind.String);
                    m_LastExportFileType = DefaultExportFileType;
                }

                return m_LastExportFileType;
            }
            set
            {
                RegistryWorker.SetRegistryValue(DCUApplicationExportRegistryFolder, FileExportTypeRegistryValue, value, RegistryValueKind.String);
                m_LastExportFileType = value;
            }
        }

        // GUI registry config
        public static string GUIOptionsConfigPath
        {
            get
            {
                if (String.IsNullOrEmpty(m_GUIConfigXML))
                {
                    m_GUIConfigXML = Convert.ToString(RegistryWorker.GetRegistryStringValue(DCUApplicationRegistryFolder, DefaultGUIConfigXMLRegistryValue));
                }

                if (String.IsNullOrEmpty(m_GUIConfigXML))
                {
                    m_GUIConfigXML = AMRegistryKit.GetFolderExe(DCUExecutableName) + OptionsConfigFile;
                    RegistryWorker.SetRegistryValue(DCUApplicationRegistryFolder, DefaultGUIConfigXMLRegistryValue, m_GUIConfigXML, RegistryValueKind.String);
                }

                return m_GUIConfigXML;
            }
            set
            {
                RegistryWorker.SetRegistryValue(DCUApplicationRegistryFolder, DefaultGUIConfigXMLRegistryValue, value, RegistryValueKind.String);
                m_GUIConfigXML = value;
            }
        }

        public static string RegistryConfigPath
        {
            get
            {
                if (String.IsNullOrEmpty(m_RegConfigXML))
                {
                    m_RegConfigXML = Convert.ToString(RegistryWorker.GetRegistryStringValue(DCUApplicationRegistryFolder, DefaultConfigXMLRegistryValue));
                    if (String.IsNullOrEmpty(m_RegConfigXML))
                    {
                        m_RegConfigXML = AMRegistryKit.GetFolderExe(DCUExecutableName) + RegistryConfigFile;
                        RegistryWorker.SetRegistryValue(DCUApplicationRegistryFolder, DefaultConfigXMLRegistryValue, m_RegConfigXML, RegistryValueKind.String);
                    }
                }

                return m_RegConfigXML;
            }
            set
            {
                RegistryWorker.SetRegistryValue(DCUApplicationRegistryFolder, DefaultConfigXMLRegistryValue, value, RegistryValueKind.String);
                m_RegConfigXML = value;
            }
        }

        public static string LogSaveFolder
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + TalnonexApplicationDataSubFolder;
            }
            set
            {
                RegistryWorker.SetRegistryValue(DCUApplicationRegistryFolder, LogSaveFolderRegistryValue, value, RegistryValueKind.String);
                m_logSaveFolder = value;
            }
        }
        #endregion
        #region Internal methods

        public static Byte[] Int32ToByteArray(int src)
        {
            using (MemoryStream mem = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(mem))
                {
                    bw.Write(src);
                    return mem.ToArray();
                }
            }
        }
        #endregion
    }
    #endregion

	#region Additional class support for AMRegistryKit class

	public class AMRegistry
	{
		#region private methods

		private Microsoft.Win32.RegistryKey rKey;
		private string m_RootName;
		private string m_RegType;
		private string m_ValueType;
        private string m_Separator;
        private bool m_Rewrite;

		public AMRegistry(string root)
		{
			// this for CURRENT_USERS section only
			m_RootName = root;

			rKey = getRegKeyFromCurrentUser("");
			rKey.Close();
		}


		///////////////////////////////////////////////////////////
		// getRegKeyFromCurrentUser:
		// parameters:
		//	- name - full name of Regkey with parent root folder HKey. ex. "Software\\Talnonex\\AXService\\AMNoteProcessor"
		//	If Regkey not exists, it will be created.
		///////////////////////////////////////////////////////////
		private Microsoft.Win32.RegistryKey getRegKeyFromCurrentUser(string name)
		{
			try
			{
				Microsoft.Win32.RegistryKey hKey;

				int lastBSlashPos = name.LastIndexOf("\\");
				if (lastBSlashPos != -1)
				{
					name = name.Substring(0, lastBSlashPos);
				}
				else
				{
					name = String.Empty;
				}

				hKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey((m_RootName + "\\" + name).TrimEnd('\\'), true);
				if (hKey == null)
					hKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey((m_RootName + "\\" + name).TrimEnd('\\'));

				return hKey;
			}
			catch (Exception ex)
			{
				System.Console.WriteLine(ex.ToString());

				return null;
			}


		}

		public void SetValue(string name, string regType, string valueType, Object value, string separator, bool rewriteValue)
		{
			m_RegType = regType;
			m_ValueType = valueType;
			m_Separator = separator;
			m_Rewrite = rewriteValue;
			this[name] = value;
		}
		#endregion

		#region public methods

		public object this[string name]
		{
			get
			{
				try
				{
					if (name != null)
					{
						int lastBSlashPos = name.LastIndexOf("\\");

						// get a key from Current user HKEEY hive
						rKey = getRegKeyFromCurrentUser(name);

                        if (lastBSlashPos != -1)
                        {
                            object val = rKey.GetValue(name.Substring(lastBSlashPos + 1, name.Length - lastBSlashPos - 1));

                            rKey.Close();
                            return val;
                        }

						object obj = rKey.GetValue(name);

						rKey.Close();

						return obj;
					}
					else
					{
						return String.Empty;
					}
				}
				catch (Exception ex)
				{
					System.Console.WriteLine(ex.ToString());
					return String.Empty;
				}
			}
			set
			{
				try
				{
					Microsoft.Win32.RegistryValueKind valueKind = Microsoft.Win32.RegistryValueKind.String;

					switch (m_RegType)
					{
						case "REG_DWORD":
							valueKind = Microsoft.Win32.RegistryValueKind.DWord;
							break;

						case "REG_BINARY":
							valueKind = Microsoft.Win32.RegistryValueKind.Binary;
							switch (m_ValueType)
							{
								case "int":
									value = Int32ToByteArray(Convert.ToInt32(value));
									break;
								case "double":
									value = DoubleToByteArray(Convert.ToDouble(value));
									break;
							}
							break;

						case "REG_MULTI_SZ":
							valueKind = Microsoft.Win32.RegistryValueKind.MultiString;
							value = Convert.ToString(value).Split(m_Separator.ToCharArray());
							break;
						case "REG_EXPAND_SZ":
							valueKind = Microsoft.Win32.RegistryValueKind.ExpandString;
							break;

						default:
							valueKind = Microsoft.Win32.RegistryValueKind.String;
							break;
					}


					if (name != null)
					{
						int lastBSlashPos = name.LastIndexOf("\\");

						// get a key from Current user HKEEY hive
						rKey = getRegKeyFromCurrentUser(name);


                        string valName;
                        if (lastBSlashPos != -1)
                            valName = name.Substring(lastBSlashPos + 1, name.Length - lastBSlashPos - 1);
                        else
                            valName = name;

                        try
                        {
                            if ((rKey.GetValue(valName) == null) | m_Rewrite)
                                rKey.SetValue(valName, value, valueKind);
                        }
                        finally
                        {
                            rKey.Close();
                        }
                    }
				}
				catch (Exception ex)
				{
					System.Console.WriteLine(ex.ToString());
				}
			}
		}
        public static Byte[] DoubleToByteArray(double convertingValue)
        {
            using (MemoryStream mem = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(mem))
                {
                    bw.Write(convertingValue);
                    return mem.ToArray();
                }
            }
        }

        public static Byte[] Int32ToByteArray(int convertingValue)
        {
            using (MemoryStream mem = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(mem))
                {
                    bw.Write(convertingValue);
                    return mem.ToArray();
                }
            }
        }
		#endregion
	}

	#endregion
}

#region Xml configuration

/// <remarks/>
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
[System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.Serializable]
public class AMRegistryConfig
{

    private AMRegistryConfigRegKey[] itemsField;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("RegKey", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public AMRegistryConfigRegKey[] Items
    {
        get
        {
            return this.itemsField;
        }
        set
        {
            this.itemsField = value;
        }
    }
}

/// <remarks/>
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.Serializable]
public class AMRegistryConfigRegKey
{

    private AMRegistryConfigRegKeyRegValue[] regValueField;

    private string nameField;

    private string regPathField;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("regValue", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public AMRegistryConfigRegKeyRegValue[] regValue
    {
        get
        {
            return this.regValueField;
        }
        set
        {
            this.regValueField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string name
    {
        get
        {
            return this.nameField;
        }
        set
        {
            this.nameField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string regPath
    {
        get
        {
            return this.regPathField;
        }
        set
        {
            this.regPathField = value;
        }
    }
}

/// <remarks/>
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.Serializable]
public class AMRegistryConfigRegKeyRegValue
{

    private string nameField;

    private string regTypeField;

    private string valueField;

    private string valueTypeField;

    private string separatorField;

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string separator
    {
        get
        {
            return this.separatorField;
        }
        set
        {
            this.separatorField = value;
        }
    }
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string name
    {
        get
        {
            return this.nameField;
        }
        set
        {
            this.nameField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string regType
    {
        get
        {
            return this.regTypeField;
        }
        set
        {
            this.regTypeField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string valueType
    {
        get
        {
            return this.valueTypeField;
        }
        set
        {
            this.valueTypeField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string value
    {
        get
        {
            return this.valueField;
        }
        set
        {
            this.valueField = value;
        }
    }
}
#endregion
