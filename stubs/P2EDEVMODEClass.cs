// Stand-in for the Print2Email printer driver's P2EDEVMODE control (a native COM control of the device):
// it keeps each installed printer's file format, colour depth and "start application" in the registry.
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using Microsoft.Win32;

namespace P2EDEVMODELib
{
    public class P2EDEVMODEClass : P2EDEVMODE
    {
        private const string PrintersKey = "HKEY_CURRENT_USER\\Software\\Print2Email Server\\Printers\\";
        private static readonly string[] Settings = { "FileFormat", "ColorDepth", "StartApplication" };
        private static readonly Dictionary<int, int[]> handles = new Dictionary<int, int[]>();
        private static int lastHandle;

        public int LoadBlackIceDEVMODE(string printerName)
        {
            if (!IsInstalled(printerName))
                return 0;
            handles[++lastHandle] = Settings.Select(setting =>
                (int)(Registry.GetValue(PrintersKey + printerName, setting, 0) ?? 0)).ToArray();
            return lastHandle;
        }

        public int SaveBlackIceDEVMODE(string printerName, int handle)
        {
            if (!handles.ContainsKey(handle) || !IsInstalled(printerName))
                return 0;
            for (int i = 0; i < Settings.Length; i++)
                Registry.SetValue(PrintersKey + printerName, Settings[i], handles[handle][i], RegistryValueKind.DWord);
            return 1;
        }

        private static bool IsInstalled(string printerName) =>
            PrinterSettings.InstalledPrinters.Cast<string>().Contains(printerName);

        public void ReleaseBlackIceDEVMODE(int handle) => handles.Remove(handle);

        public int GetFileFormat(int handle) => handles[handle][0];

        public void SetFileFormat(int fileFormat, int handle) => handles[handle][0] = fileFormat;

        public int GetColorDepth(int handle) => handles[handle][1];

        public void SetColorDepth(int colorDepth, int handle) => handles[handle][1] = colorDepth;

        public int IsStartApplicationEnabled(int handle) => handles[handle][2];

        public void EnableStartApplication(int handle) => handles[handle][2] = 1;

        public void DisableStartApplication(int handle) => handles[handle][2] = 0;
    }
}
