/*
 * Exercises the registry kit against the current user and local machine registry hives. Each test
 * writes the keys or the temporary XML config it needs, calls the kit's static entry points or
 * property accessors, and then reads the results back directly or through RegistryWorker. xUnit
 * builds a new instance per test, so the constructor wipes the test root before every test and
 * Dispose removes that instance's config file afterwards. Kit settings are static and the hives
 * are shared, so tests must not overlap. RegistryConfigPath stays pointed at whatever file the
 * last UseConfig call chose.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

// Every test works on the one registry of this user and on the kit's static settings.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Talnonex.RegistryKit.Tests
{
    /// <summary>
    /// One test for each thing the kit does, then the branches they rest on. Each test sets up the
    /// keys it reads in Mono's registry, so a run gives the same result whatever an earlier run left.
    /// </summary>
    public class RegistryKitTests : IDisposable
    {
        /// <summary>
        /// The constructor wipes only this key. Tests that use the product folders below write or
        /// delete each value they assert before reading it, so leftovers from earlier runs cannot
        /// change their outcome.
        /// </summary>
        const string TestRoot = @"Software\Talnonex\RegistryKit Tests";
        const string SilhouetteFolder = @"Software\Talnonex\Silhouette 2000";
        const string DCUFolder = @"Software\Talnonex\Conversion\DCU";
        /// <summary>
        /// These folders are built by constant concatenation, so the Import and Export folders
        /// always sit under the same DCU folder that the assertions use.
        /// </summary>
        const string ImportFolder = DCUFolder + @"\Import";
        const string ExportFolder = DCUFolder + @"\Export";
        const string GeneralExportFolder = @"Software\Talnonex\Conversion\Design\Export\General";
        const string InstallFolder = @"SOFTWARE\Talnonex\Location\V8";

        /// <summary>
        /// A fresh GUID in "N" format (32 hex digits, no hyphens) gives each test instance its own
        /// file, so a file left behind by an aborted run cannot collide with it.
        /// </summary>
        readonly string configPath = Path.Combine(Path.GetTempPath(), "RegistryKitTests-" + Guid.NewGuid().ToString("N") + ".xml");

        public RegistryKitTests()
        {
            // Passing false for throwOnMissingSubKey lets the wipe succeed on the first run, when
            // the root does not exist yet.
            Registry.CurrentUser.DeleteSubKeyTree(TestRoot, false);
        }

        public void Dispose()
        {
            // File.Delete does not throw for a missing file, which covers tests that never write a
            // config and the test that deletes it itself.
            File.Delete(configPath);
        }

        /// <summary>
        /// Wraps the given RegKey elements in the root element and points the kit at the file. It
        /// returns the path so tests can compare it with the result message. An empty argument
        /// yields a config with no keys.
        /// </summary>
        string UseConfig(string regKeys)
        {
            File.WriteAllText(configPath, "<AMRegistryConfig>" + regKeys + "</AMRegistryConfig>");
            DCURegistryItems.RegistryConfigPath = configPath;
            return configPath;
        }

        static RegistryKey TestKey(string subKey = null)
        {
            // Opens read-only. OpenSubKey returns null for an absent key, and tests use that to
            // assert a key was never created or was deleted.
            return Registry.CurrentUser.OpenSubKey(subKey == null ? TestRoot : TestRoot + "\\" + subKey);
        }

        static void SetInstallFolder(string exeFile, string folder)
        {
            // CreateSubKey opens an existing key, so repeated calls replace the folder stored
            // under the exe file name.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(InstallFolder))
            {
                key.SetValue(exeFile, folder);
            }
        }

        [Fact]
        public void InitRegistry_WritesEachTypedValueAndKeepsOnesAlreadyThere()
        {
            // Written before init so that the config's 'Kept' entry later finds a value already
            // present.
            RegistryWorker.SetRegistryValue(TestRoot, "Kept", "mine", RegistryValueKind.String);
            string path = UseConfig(
                "<RegKey name='Init' regPath='" + TestRoot + "'>" +
                "<regValue name='Text' regType='REG_SZ' value='abc' />" +
                "<regValue name='Number' regType='REG_DWORD' value='7' />" +
                "<regValue name='Int' regType='REG_BINARY' valueType='int' value='1' />" +
                "<regValue name='Double' regType='REG_BINARY' valueType='double' value='2.5' />" +
                "<regValue name='List' regType='REG_MULTI_SZ' value='a;b' separator=';' />" +
                "<regValue name='Expand' regType='REG_EXPAND_SZ' value='x' />" +
                @"<regValue name='Sub\Name' regType='REG_SZ' value='inner' />" +
                "<regValue name='Kept' regType='REG_SZ' value='config' />" +
                "</RegKey>");

            RegInitResult result = AMRegistryKit.InitRegistry();

            Assert.Equal(InitRegistryStatus.OK, result.RegistryInitializationStatus);
            // On success the message carries the config path that was read.
            Assert.Equal(path, result.RegistryInitializationMessage);
            RegistryKey key = TestKey();
            Assert.Equal("abc", RegistryWorker.GetRegistryStringValue(TestRoot, "Text"));
            // A REG_DWORD text value of '7' comes back as the integer 7.
            Assert.Equal(7, key.GetValue("Number"));
            // A REG_BINARY entry with valueType int is expected as the integer's four bytes, low
            // byte first: 1 becomes 01 00 00 00.
            Assert.Equal(new byte[] { 1, 0, 0, 0 }, key.GetValue("Int"));
            // With valueType double, the expected bytes are the eight produced by BitConverter for
            // 2.5.
            Assert.Equal(BitConverter.GetBytes(2.5), key.GetValue("Double"));
            // REG_MULTI_SZ text is split on the separator attribute, so 'a;b' with ';' becomes two
            // strings.
            Assert.Equal(new[] { "a", "b" }, key.GetValue("List"));
            Assert.Equal(RegistryValueKind.ExpandString, key.GetValueKind("Expand"));
            // In a value name with a backslash, the part before the backslash is expected as a
            // subkey of regPath and the rest as the value name.
            Assert.Equal("inner", RegistryWorker.GetRegistryStringValue(TestRoot + @"\Sub", "Name"));
            // Init must not overwrite a value that already exists, so 'mine' survives the config's
            // 'config'.
            Assert.Equal("mine", RegistryWorker.GetRegistryStringValue(TestRoot, "Kept"));
        }

        [Fact]
        public void InitRegistry_ReportsAMissingOrUnreadableConfig()
        {
            string path = UseConfig("");
            // Deleting the file after UseConfig leaves the kit pointed at a path that no longer
            // exists.
            File.Delete(path);

            RegInitResult missing = AMRegistryKit.InitRegistry();
            Assert.Equal(InitRegistryStatus.FileNotExists, missing.RegistryInitializationStatus);
            Assert.Equal(path, missing.RegistryInitializationMessage);

            // Truncated XML must map to OtherError rather than an exception, and the message still
            // names the file.
            File.WriteAllText(path, "<AMRegistryConfig><RegKey");
            RegInitResult unreadable = AMRegistryKit.InitRegistry();
            Assert.Equal(InitRegistryStatus.OtherError, unreadable.RegistryInitializationStatus);
            Assert.Equal(path, unreadable.RegistryInitializationMessage);
        }

        [Fact]
        public void InitRegistry_WithAWrapperIDWritesOnlyTheKeysNamedForIt()
        {
            UseConfig(
                "<RegKey name='DXF wrapper' regPath='" + TestRoot + @"\DXF'><regValue name='V' regType='REG_SZ' value='dxf' /></RegKey>" +
                "<RegKey name='ASTM wrapper' regPath='" + TestRoot + @"\ASTM'><regValue name='V' regType='REG_SZ' value='astm' /></RegKey>");

            // The ID 'ASTM' selects the key named 'ASTM wrapper' but not 'DXF wrapper'. The
            // unselected key must not even be created.
            Assert.Equal(InitRegistryStatus.OK, AMRegistryKit.InitRegistry("ASTM").RegistryInitializationStatus);

            Assert.Null(TestKey("DXF"));
            Assert.Equal("astm", TestKey("ASTM").GetValue("V"));
        }

        [Fact]
        public void ResetRegistry_RewritesTheConfigValuesInSubkeysAndInKeysNotThereYet()
        {
            UseConfig(
                "<RegKey name='Reset absent' regPath='" + TestRoot + @"\Absent'><regValue name='V' regType='REG_SZ' value='new' /></RegKey>" +
                "<RegKey name='Reset DCU' regPath='" + TestRoot + @"\DCU'>" +
                "<regValue name='Value' regType='REG_SZ' value='config' />" +
                @"<regValue name='Import\DCU Import Path' regType='REG_SZ' value='C:\in' /></RegKey>");
            // Initialising only 'Reset DCU' leaves the Absent key uncreated, so the reset below
            // has to create it.
            AMRegistryKit.InitRegistry("Reset DCU");
            // These two changes simulate user edits that init would keep but reset must undo.
            RegistryWorker.SetRegistryValue(TestRoot + @"\DCU", "Value", "changed", RegistryValueKind.String);
            RegistryWorker.SetRegistryValue(TestRoot + @"\DCU\Import", "DCU Import Path", "changed", RegistryValueKind.String);

            // 'Reset' matches both key names. Unlike init, reset is expected to overwrite existing
            // values, including the one stored in the Import subkey.
            AMRegistryKit.ResetRegistry("Reset");

            Assert.Equal("config", TestKey("DCU").GetValue("Value"));
            Assert.Equal(@"C:\in", TestKey(@"DCU\Import").GetValue("DCU Import Path"));
            Assert.Equal("new", TestKey("Absent").GetValue("V"));
        }

        [Fact]
        public void InstallationLookup_ReadsTheFolderFromLocalMachine()
        {
            // Each exe file name is a value under the install folder key, and its data is that
            // exe's folder.
            SetInstallFolder("sil2000.exe", "/opt/talnonex/sil/");
            SetInstallFolder("DCU.GUI.exe", "/opt/talnonex/dcu/");

            // The folder comes back exactly as stored, trailing slash included.
            Assert.Equal("/opt/talnonex/sil/", AMRegistryKit.GetFolderExe("sil2000.exe"));
            // The expected path is the folder followed directly by the file name.
            Assert.Equal("/opt/talnonex/sil/sil2000.exe", AMRegistryKit.GetPathExe("sil2000.exe"));
            // An exe with no entry yields an empty string, not null.
            Assert.Equal(string.Empty, AMRegistryKit.GetPathExe("not-installed.exe"));
            // With these root-based install folders, the expected installation drive is '/'.
            Assert.Equal("/", AMRegistryKit.GetInstallationDrive());
        }

        [Fact]
        public void RegistryWorker_ReadsWritesCreatesAndDeletesKeys()
        {
            // Without a group argument a missing value reads as null. With the CurrentUser group
            // it reads as an empty string.
            Assert.Null(RegistryWorker.GetRegistryStringValue(TestRoot, "Count"));
            Assert.Equal(string.Empty, RegistryWorker.GetRegistryStringValue(TestRoot, "Count", RegistryWorker.RegisterGroupType.CurrentUser));

            RegistryWorker.SetRegistryValue(TestRoot, "Count", 3, RegistryValueKind.DWord);
            // With false as the last argument, an existing value is kept, so the second call
            // leaves 'first'.
            RegistryWorker.SetRegistryStringValue(TestRoot, "Name", "first", false);
            RegistryWorker.SetRegistryStringValue(TestRoot, "Name", "second", false);
            Assert.Equal(RegistryValueKind.DWord, TestKey().GetValueKind("Count"));
            // A DWORD is returned as its decimal text.
            Assert.Equal("3", RegistryWorker.GetRegistryStringValue(TestRoot, "Count", RegistryWorker.RegisterGroupType.CurrentUser));
            Assert.Equal("first", RegistryWorker.GetRegistryStringValue(TestRoot, "Name"));
            // With true as the last argument, the existing value is replaced.
            RegistryWorker.SetRegistryStringValue(TestRoot, "Name", "second", true);
            Assert.Equal("second", RegistryWorker.GetRegistryStringValue(TestRoot, "Name"));

            // This creates the missing key and gives the value an empty string. On an existing
            // value the next call changes nothing.
            RegistryWorker.CreateNotExistingKey(TestRoot + @"\New", "Empty");
            RegistryWorker.CreateNotExistingKey(TestRoot, "Name");
            Assert.Equal(string.Empty, TestKey("New").GetValue("Empty"));
            Assert.Equal("second", RegistryWorker.GetRegistryStringValue(TestRoot, "Name"));

            // The whole root is removed, including the 'New' subkey below it.
            RegistryWorker.DeleteKey(TestRoot);
            Assert.Null(TestKey());
        }

        [Fact]
        public void AMRegistryItems_StoreSettingsAndWriteBackTheirDefaults()
        {
            AMRegistryItems.NotchTable = "N-TABLE";
            AMRegistryItems.StorageDevice = "D:";
            AMRegistryItems.StorageArea = "DATA71";
            Assert.Equal("N-TABLE", AMRegistryItems.NotchTable);
            Assert.Equal("D:", AMRegistryItems.StorageDevice);
            Assert.Equal("DATA71", AMRegistryItems.StorageArea);

            // Deleting the folder removes all three values, so each getter must fall back to its
            // default.
            RegistryWorker.DeleteKey(SilhouetteFolder);
            AMRegistryItems.NotchTable = "";

            // Each getter is expected to return its default for an empty or missing value and to
            // leave that default stored in the registry, as the three checks below confirm.
            Assert.Equal("P-NOTCH", AMRegistryItems.NotchTable);
            Assert.Equal("C:", AMRegistryItems.StorageDevice);
            Assert.Equal("DATA70", AMRegistryItems.StorageArea);
            Assert.Equal("P-NOTCH", RegistryWorker.GetRegistryStringValue(SilhouetteFolder, "Notch Table"));
            Assert.Equal("C:", RegistryWorker.GetRegistryStringValue(SilhouetteFolder, "Storage Device"));
            Assert.Equal("DATA70", RegistryWorker.GetRegistryStringValue(SilhouetteFolder, "Storage Area"));
        }

        [Fact]
        public void DCURegistryItems_StoreImportAndExportSettingsInTheirFolders()
        {
            DCURegistryItems.DCUImportPath = "/in";
            DCURegistryItems.DCUExportPath = "/out";
            DCURegistryItems.DCULastImportFileType = "in type";
            DCURegistryItems.DCULastExportFileType = "out type";
            DCURegistryItems.DCUImportOptionsTab = "in tab";
            DCURegistryItems.DCUExportOptionsTab = "out tab";
            DCURegistryItems.DCUImportStorage = "in storage";
            DCURegistryItems.DCUExportStorage = "out storage";
            DCURegistryItems.DCUImportNotchTable = "in notch";
            DCURegistryItems.DCUExportNotchTable = "out notch";
            DCURegistryItems.DCULastConversionType = "conversion";

            // Checks both the property getter and the raw registry value in the named folder, so a
            // property that only cached its value would fail.
            void Stored(string expected, string actual, string folder, string name)
            {
                Assert.Equal(expected, actual);
                Assert.Equal(expected, RegistryWorker.GetRegistryStringValue(folder, name));
            }
            // Import settings live in the Import folder, export settings in the Export folder, and
            // the last conversion type in the DCU folder itself.
            Stored("/in", DCURegistryItems.DCUImportPath, ImportFolder, "DCU Import Path");
            Stored("/out", DCURegistryItems.DCUExportPath, ExportFolder, "DCU Export Path");
            Stored("in type", DCURegistryItems.DCULastImportFileType, ImportFolder, "DCU Import File Type");
            Stored("out type", DCURegistryItems.DCULastExportFileType, ExportFolder, "DCU Export File Type");
            Stored("in tab", DCURegistryItems.DCUImportOptionsTab, ImportFolder, "DCU Import Options Tab");
            Stored("out tab", DCURegistryItems.DCUExportOptionsTab, ExportFolder, "DCU Export Options Tab");
            Stored("in storage", DCURegistryItems.DCUImportStorage, ImportFolder, "DCU Import Storage");
            Stored("out storage", DCURegistryItems.DCUExportStorage, ExportFolder, "DCU Export Storage");
            Stored("in notch", DCURegistryItems.DCUImportNotchTable, ImportFolder, "DCU Import Notch Table");
            Stored("out notch", DCURegistryItems.DCUExportNotchTable, ExportFolder, "DCU Export Notch Table");
            Stored("conversion", DCURegistryItems.DCULastConversionType, DCUFolder, "Last Conversion Type");
        }

        [Fact]
        public void DCURegistryItems_PathsAndFileTypesFallBackToTheirDefaults()
        {
            // Empty strings stand for unset values. Each getter should return its default and
            // write it back.
            DCURegistryItems.DCUImportPath = "";
            DCURegistryItems.DCUExportPath = "";
            DCURegistryItems.DCULastImportFileType = "";
            DCURegistryItems.DCULastExportFileType = "";

            Assert.Equal(@"C:\", DCURegistryItems.DCUImportPath);
            Assert.Equal(@"C:\", DCURegistryItems.DCUExportPath);
            Assert.Equal("ASTM/AAMA (*.dxf)", DCURegistryItems.DCULastImportFileType);
            Assert.Equal("ASTM (*.dxf)", DCURegistryItems.DCULastExportFileType);
            Assert.Equal(@"C:\", RegistryWorker.GetRegistryStringValue(ImportFolder, "DCU Import Path"));
            Assert.Equal(@"C:\", RegistryWorker.GetRegistryStringValue(ExportFolder, "DCU Export Path"));
            Assert.Equal("ASTM/AAMA (*.dxf)", RegistryWorker.GetRegistryStringValue(ImportFolder, "DCU Import File Type"));
            Assert.Equal("ASTM (*.dxf)", RegistryWorker.GetRegistryStringValue(ExportFolder, "DCU Export File Type"));
        }

        [Fact]
        public void DCUOverwriteData_IsWrittenInAllThreePlaces()
        {
            // One setter writes three places with different kinds: a DWORD of 1 in the DCU folder,
            // four binary bytes under the rule table import key and a DWORD under the design
            // import key.
            DCURegistryItems.DCUOverwriteData = true;

            Assert.True(DCURegistryItems.DCUOverwriteData);
            Assert.Equal(1, Registry.CurrentUser.OpenSubKey(DCUFolder).GetValue("Overwrite Data"));
            Assert.Equal(new byte[] { 1, 0, 0, 0 }, Registry.CurrentUser.OpenSubKey(@"Software\Talnonex\Conversion\RuleTable\Import\ASTM").GetValue("Overwrite Rule Table if EXISTS"));
            Assert.Equal(1, Registry.CurrentUser.OpenSubKey(@"Software\Talnonex\Conversion\Design\Import\StandardDXF-ASTM").GetValue("OverwriteRule"));

            // Reading back false checks that the getter reflects the setter in both directions.
            DCURegistryItems.DCUOverwriteData = false;
            Assert.False(DCURegistryItems.DCUOverwriteData);
        }

        [Fact]
        public void SendToSettings_AreStoredUnderTheGeneralExportFolder()
        {
            // With the folder deleted, the mail flag must read as false rather than fail.
            RegistryWorker.DeleteKey(GeneralExportFolder);
            Assert.False(DCURegistryItems.SendToMailRecipient);

            DCURegistryItems.SendToMailRecipient = true;
            DCURegistryItems.SendToFTPServer = false;
            DCURegistryItems.FTPHostName = "ftp.local";
            DCURegistryItems.FTPUserName = "user";
            DCURegistryItems.FTPPassword = "secret";
            DCURegistryItems.FTPDir = "/upload";

            Assert.True(DCURegistryItems.SendToMailRecipient);
            Assert.False(DCURegistryItems.SendToFTPServer);
            Assert.Equal("ftp.local", DCURegistryItems.FTPHostName);
            Assert.Equal("user", DCURegistryItems.FTPUserName);
            Assert.Equal("secret", DCURegistryItems.FTPPassword);
            Assert.Equal("/upload", DCURegistryItems.FTPDir);
            // The host name is stored as a string in the general export folder, where the other
            // send-to settings also live.
            Assert.Equal("ftp.local", RegistryWorker.GetRegistryStringValue(GeneralExportFolder, "FTPHostName"));
        }

        [Fact]
        public void ConfigLocations_UseAStoredPathElseTheInstallFolder()
        {
            SetInstallFolder("DCU.GUI.exe", "/opt/talnonex/dcu/");
            // The value written right after this takes precedence, showing that a non-empty stored
            // path wins over the install folder.
            DCURegistryItems.RegistryConfigPath = "";
            RegistryWorker.SetRegistryValue(DCUFolder, "Registry Config", "/stored/AMRegistryConfig.xml", RegistryValueKind.String);
            Assert.Equal("/stored/AMRegistryConfig.xml", DCURegistryItems.RegistryConfigPath);

            // Once both stored paths are empty, each getter builds its path from the DCU.GUI.exe
            // install folder plus its file name and writes the result back.
            DCURegistryItems.RegistryConfigPath = "";
            DCURegistryItems.GUIOptionsConfigPath = "";
            Assert.Equal("/opt/talnonex/dcu/AMRegistryConfig.xml", DCURegistryItems.RegistryConfigPath);
            Assert.Equal("/opt/talnonex/dcu/OptionsConfig.xml", DCURegistryItems.GUIOptionsConfigPath);
            Assert.Equal("/opt/talnonex/dcu/AMRegistryConfig.xml", RegistryWorker.GetRegistryStringValue(DCUFolder, "Registry Config"));
            Assert.Equal("/opt/talnonex/dcu/OptionsConfig.xml", RegistryWorker.GetRegistryStringValue(DCUFolder, "GUI Options Config"));

            string subFolder = @"\Talnonex Technology\Silhouette 2000\Conversion";
            // The log folder sits under the machine-wide application data folder and the export
            // folder under the user's, each with the same subfolder appended.
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + subFolder, DCURegistryItems.LogSaveFolder);
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + subFolder, DCURegistryItems.ExportSaveFolder);
        }

        [Fact]
        public void AMRegistry_WritesUnderItsRootAndRewritesOnlyWhenAsked()
        {
            // The constructor is expected to create its root key at once, before any value is set.
            AMRegistry registry = new AMRegistry(TestRoot);
            Assert.NotNull(TestKey());

            registry.SetValue(@"Sub\Count", "REG_DWORD", null, "5", null, false);
            // With overwrite false, the second write leaves 5. The indexer reads through the same
            // subkey-and-name path that SetValue takes.
            registry.SetValue(@"Sub\Count", "REG_DWORD", null, "6", null, false);
            Assert.Equal(5, registry[@"Sub\Count"]);
            // With overwrite true, the value is replaced with 6.
            registry.SetValue(@"Sub\Count", "REG_DWORD", null, "6", null, true);
            Assert.Equal(6, registry[@"Sub\Count"]);

            // A name without a backslash lands directly under the root, where RegistryWorker reads
            // it as well.
            registry.SetValue("Name", "REG_SZ", null, "top", null, true);
            Assert.Equal("top", registry["Name"]);
            Assert.Equal("top", RegistryWorker.GetRegistryStringValue(TestRoot, "Name"));
        }
    }
}
