using System;
using System.IO;

namespace Talnonex.RegistryKit.Example
{
    /// <summary>
    /// Does the converter program's part: points the kit at the AMRegistryConfig.xml beside
    /// this program, fills the registry from it and prints a few settings read back.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            DCURegistryItems.RegistryConfigPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AMRegistryConfig.xml");

            RegInitResult result = args.Length > 0 ? AMRegistryKit.InitRegistry(args[0]) : AMRegistryKit.InitRegistry();
            Console.WriteLine("{0}: {1}", result.RegistryInitializationStatus, result.RegistryInitializationMessage);
            if (result.RegistryInitializationStatus != InitRegistryStatus.OK)
            {
                return 1;
            }

            Console.WriteLine("Notch table: " + AMRegistryItems.NotchTable);
            Console.WriteLine("Storage: " + AMRegistryItems.StorageDevice + " " + AMRegistryItems.StorageArea);
            Console.WriteLine("Import path: " + DCURegistryItems.DCUImportPath);
            Console.WriteLine("Last import file type: " + DCURegistryItems.DCULastImportFileType);
            Console.WriteLine("Overwrite data: " + DCURegistryItems.DCUOverwriteData);
            Console.WriteLine("Send to mail recipient: " + DCURegistryItems.SendToMailRecipient);
            Console.WriteLine("Send to FTP server: " + DCURegistryItems.SendToFTPServer);
            return 0;
        }
    }
}
