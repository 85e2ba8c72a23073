/*
 * Adds a temporary toolbar with three buttons to Word, Excel or PowerPoint when the add-in
 * connects, and sends their clicks to printing, printer-settings and server-start actions.
 * OnConnection first calls SetApplicationFields, which keeps the host object that matches and
 * finds the P2E printer name by scanning installed printers through the WinSpoolPrinterInfo
 * wrapper over winspool.drv. The toolbar helpers and every click handler then branch on whichever
 * host field is non-null. Each click handler first runs the registry licence check and stops with
 * a message box if it fails. Printing points the host at the found printer, and the settings
 * handler edits that printer's device mode through the P2EDEVMODE COM object and writes e-mail
 * preferences to the current user's registry.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Windows.Forms;
using System.Reflection;
using Extensibility;
using Microsoft.Win32;

using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Interop.PowerPoint;

using Microsoft.Office.Core;

using P2EDEVMODELib;

using stdole;

using System.Drawing.Printing;
using System.Drawing;

using System.Collections.Generic;


namespace MyAddin1
{
	/// <summary>The object for implementing an Add-in.</summary>
	/// <seealso class='IDTExtensibility2' />
	[GuidAttribute("ECE4BED5-0D8E-404b-AF75-DC1ED360148F"), 
	ProgId("Print2Email.Connect")]
	public partial class Connect : Object, Extensibility.IDTExtensibility2
	{

        #region member variable declarations
        /// <summary>
        /// Host references. The constructor nulls all three and SetApplicationFields sets at most
        /// one, so the single non-null field tells every later method which host it is running in.
        /// </summary>
        Microsoft.Office.Interop.Word.Application wordApp;
        Microsoft.Office.Interop.Excel .Application excelApp;
        Microsoft.Office.Interop.PowerPoint.Application powerPointApp;

        /// <summary>
        /// Toolbar found or created in OnConnection. It stays null when the host is none of the
        /// three applications.
        /// </summary>
        CommandBar toolBar;
        /// <summary>
        /// Buttons keyed by the *BtnIndx strings. Holding the CommandBarButton references keeps
        /// their interop wrappers, and the Click handlers attached to them, from being collected.
        /// </summary>
        Dictionary<string, CommandBarButton> toolbarBtns;

        //String To Describe Our Tool-BarButton
        string CmdBarName = "Black Ice P2E Toolbar";

        /// <summary>
        /// Key, caption and tooltip for the print button. MakeANewButton also uses the caption to
        /// look the button up on the toolbar, so a changed caption will not match a button already
        /// on the bar.
        /// </summary>
        string PrintBtnIndx = "PrintBtn";
        string PrintBtnCaption = "Print with Print2Email Server";
        string PrintBtnTooltip = "Print the document with Print2Email Server printer driver";

        /// <summary>
        /// Same key, caption and tooltip triple for the printer-settings button.
        /// </summary>
        string PrnSettingsBtnIndx = "PrnSettingsBtn";
        string PrnSettingsBtnCaption = "Printer Settings";
        string PrnSettingsBtnTooltip = "Change printer settings of Print2Email Server's printer";

        /// <summary>
        /// Same triple for the button that launches the server executable.
        /// </summary>
        string StartBtnIndx = "StartBtn";
        string StartBtnCaption = "Start Print2Email Server";
        string StartBtnTooltip = "Start Print2Email Server";

        // For the device mode
        private P2EDEVMODE devmode;

        // Name of the Print2Email printer
        private string m_strPrinter;

        #endregion

        /// <summary>Implements the constructor for the Add-in object.
        /// Place your initialization code within this method.</summary>
        public Connect()
		{
            // All three hosts start null. SetApplicationFields sets one of them, and the null
            // tests in OnConnection and the click handlers depend on the other two staying null.
            toolBar = null;
            excelApp = null;
            wordApp = null;
            powerPointApp = null;
        }

        /*
         * SetApplicationFields:
         * 
         * Sets the fields for the appropriate application.
         */
        void SetApplicationFields(object application)
        {
            // Type tests against the interop interfaces pick the host, and an object that matches
            // none leaves all three fields null. The dictionary and printer name below are set
            // whichever branch ran.
            if (application is Microsoft.Office.Interop.Word.Application)
            {
                wordApp = (Microsoft.Office.Interop.Word.Application)application;
            }
            else if (application is Microsoft.Office.Interop.Excel.Application)
            {
                excelApp = (Microsoft.Office.Interop.Excel.Application)application;
            }
            else if (application is Microsoft.Office.Interop.PowerPoint.Application)
            {
                powerPointApp = (Microsoft.Office.Interop.PowerPoint.Application)application;
            }
            // A new dictionary is made on every call, so button references from an earlier
            // connection are dropped.
            toolbarBtns = new Dictionary<string, CommandBarButton>();
            // The name is found once, at connect time. An empty string results when no installed
            // printer's driver matches, and printers added later are not seen during this
            // connection.
            m_strPrinter = GetP2EPrinterName();
        }

        /*
         * AddWordToolbar(name of toolbar): 
         * 
         * Open or create the desired toolbar for the Word App
         */
        CommandBar AddWordToolbar(Microsoft.Office.Interop.Word.Application word, string toolbarName)
        {
            // Reads the wordApp field rather than the word parameter, so SetApplicationFields must
            // have run first. The CommandBars indexer throws when no bar has that name, and the
            // catch turns that into creating a new bar.
            CommandBar Toolbar = null;
            try
            {
                Toolbar = wordApp.CommandBars[toolbarName];
            }
            catch
            {
                // The final true marks the bar temporary, so the host drops it on close; in a
                // later session the indexer misses again and this branch recreates it.
                Toolbar = wordApp.CommandBars.Add(toolbarName,
                MsoBarPosition.msoBarTop, System.Reflection.Missing.Value, true);
                Toolbar.Visible = true;
            }

            return Toolbar;

        }
        /*
       * AddExcelToolbar(name of toolbar): 
       * 
       * Open or create the desired toolbar for the Excel App
       */
        CommandBar AddExcelToolbar(Microsoft.Office.Interop.Excel.Application excel, string toolbarName)
        {
            // Same find-or-create pattern as AddWordToolbar, reading the excelApp field instead of
            // the excel parameter.
            CommandBar Toolbar = null;
            try
            {
                Toolbar = excelApp.CommandBars[toolbarName];
            }
            catch
            {
                Toolbar = excelApp.CommandBars.Add(toolbarName,
                MsoBarPosition.msoBarTop, System.Reflection.Missing.Value, true);
                Toolbar.Visible = true;
            }

            return Toolbar;

        }
        /*
       * AddPowerPointToolbar(name of toolbar): 
       * 
       * Open or create the desired toolbar for the PowerPoint App
       */
        CommandBar AddPowerPointToolbar(Microsoft.Office.Interop.PowerPoint.Application powerPoint, string toolbarName)
        {
            // Same find-or-create pattern again, reading the powerPointApp field instead of the
            // powerPoint parameter.
            CommandBar Toolbar = null;
            try
            {
                Toolbar = powerPointApp.CommandBars[toolbarName];
            }
            catch
            {
                Toolbar = powerPointApp.CommandBars.Add(toolbarName,
                MsoBarPosition.msoBarTop, System.Reflection.Missing.Value, true);
                Toolbar.Visible = true;
            }

            return Toolbar;

        }

        /*
         * MakeANewButton(toolbar, button style, caption, tooltip, image, mask, faceId, click handler):
         * 
         * Tries to find the button on the given toolbar
         * If not found, create a new button with the given style, caption
         * tooltip, image or faceID.
         * Finally, add a click handler from the given event tooltipHandler.
         * 
         */
        CommandBarButton MakeANewButton(CommandBar commandBar, MsoButtonStyle btnStyle, 
            string caption, string tooltip, Bitmap btnImage, Bitmap maskImage, 
            int faceID,
            _CommandBarButtonEvents_ClickEventHandler clickHandler)
        {
            CommandBarButton button;

            // Controls[caption] finds an existing control by its caption and throws when there is
            // none. Any exception, including a failed cast to CommandBarButton, leads to the
            // creation branch.
            try
            {
                button = (CommandBarButton)commandBar.Controls[caption];
            }
            catch
            {
                button = (CommandBarButton)commandBar.Controls.Add(MsoControlType.msoControlButton, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                button.Caption = caption;
                button.TooltipText = tooltip;
                button.Style = btnStyle;
                // The tag is the caption with "P2E" appended; for example, "Printer Settings"
                // becomes "Printer SettingsP2E".
                button.Tag = caption + "P2E";
                // A positive faceID selects a built-in Office icon. Only zero or a negative value
                // falls back to converting the two bitmaps through GetComImage.
                if (faceID > 0)
                {
                    button.FaceId = faceID;
                }
                else
                {
                    button.Picture = GetComImage(btnImage);
                    button.Mask = GetComImage(maskImage);
                }
            }
            // The handler is attached on both the found and the created path, so a reused button
            // is wired too. The button is enabled on both paths.
            button.Click += clickHandler;
            button.Enabled = true;
            return button;
        }

        /// <summary>Implements the OnConnection method of the IDTExtensibility2 interface.
        /// Receives notification that the Add-in is being loaded.</summary>
        /// <param term='application'>Root object of the host application.</param>
        /// <param term='connectMode'>Describes how the Add-in is being loaded.</param>
        /// <param term='addInInst'>Object representing this Add-in.</param>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        public void OnConnection(object application, Extensibility.ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            // Must run before the toolbar helpers, which read the host fields rather than their
            // arguments. It also sets m_strPrinter, which the click handlers use.
            SetApplicationFields(application);

            if (wordApp != null)
            {
                toolBar = AddWordToolbar(wordApp, CmdBarName);
            }
            else if (excelApp != null)
            {
                toolBar = AddExcelToolbar(excelApp, CmdBarName);
            }
            else if (powerPointApp != null)
            {
                toolBar = AddPowerPointToolbar(powerPointApp, CmdBarName);
            }

            // Each button gets a built-in face id and the icon-and-caption style. The returned
            // reference is stored under its key so that it outlives this call.
            toolbarBtns[PrintBtnIndx] = MakeANewButton(toolBar, MsoButtonStyle.msoButtonIconAndCaption,
                PrintBtnCaption, PrintBtnTooltip, null, null, 4, btnPrint_Click);
            toolbarBtns[PrnSettingsBtnIndx] = MakeANewButton(toolBar, MsoButtonStyle.msoButtonIconAndCaption,
                PrnSettingsBtnCaption, PrnSettingsBtnTooltip, null, null, 548, btnPrnSettings_Click);
            toolbarBtns[StartBtnIndx] = MakeANewButton(toolBar, MsoButtonStyle.msoButtonIconAndCaption,
                StartBtnCaption, StartBtnTooltip, null, null, 186, btnStart_Click);
        }



        /// <summary>Implements the OnDisconnection method of the IDTExtensibility2 interface.
        /// Receives notification that the Add-in is being unloaded.</summary>
        /// <param term='disconnectMode'>Describes how the Add-in is being unloaded.</param>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref Array custom)
		{
		}

		/// <summary>Implements the OnAddInsUpdate method of the IDTExtensibility2 interface.
		/// Receives notification that the collection of Add-ins has changed.</summary>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		/// <seealso class='IDTExtensibility2' />		
		public void OnAddInsUpdate(ref Array custom)
		{
		}

		/// <summary>Implements the OnStartupComplete method of the IDTExtensibility2 interface.
		/// Receives notification that the host application has completed loading.</summary>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		public void OnStartupComplete(ref Array custom)
		{
		}

		/// <summary>Implements the OnBeginShutdown method of the IDTExtensibility2 interface.
		/// Receives notification that the host application is being unloaded.</summary>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		public void OnBeginShutdown(ref Array custom)
		{
		}


        /*
         * IsPrint2EmailRegistered:
         * 
         * Utility function to check for whether the application is registered with Print2Email
         */
        public bool IsPrint2EmailRegistered()
        {

            // The first rule that applies decides. Registry.GetValue gives the null default here
            // when the value or the key is missing, so any existing 58lLN value under
            // IDS_REGISTRY_LICENSE, whatever its content, means registered.
            object oRes = Registry.GetValue(OfficeAddin.Properties.Resources.IDS_REGISTRY_LICENSE, "58lLN", null);
            if (oRes != null)
                return true;

            // Under IDS_REGISTRY_LICENSE1 the value must also equal exactly "Site License Version"
            // (case-sensitive). Any other content falls through to the next check.
            oRes = Registry.GetValue(OfficeAddin.Properties.Resources.IDS_REGISTRY_LICENSE1, "58lLN", null);
            if (oRes != null && oRes.ToString() == "Site License Version")
                return true;

            // This is checked before 58dLN, so when both values exist under the same key the
            // result is false.
            oRes = Registry.GetValue(OfficeAddin.Properties.Resources.IDS_REGISTRY_LICENSE, "58dLN1", null);
            if (oRes != null)
                return false;

            oRes = Registry.GetValue(OfficeAddin.Properties.Resources.IDS_REGISTRY_LICENSE, "58dLN", null);
            if (oRes != null)
                return true;

            // No deciding value under either key means unregistered, and each click handler then
            // shows IDS_PRODUCT_REGISTER and stops.
            return false;
        }

        /*
         * GetP2EPrinterName():
         * 
         * Returns the Multi-user site license print2email printer name, else empty string.
         */
        string GetP2EPrinterName()
        {
            // Walks the printers in the order PrinterSettings reports them and keeps the first
            // whose driver name contains "Print2Email" (case-sensitive). When none matches,
            // including when every driver lookup yields "", the empty string is returned.
            string name = "";
            foreach (String printer in PrinterSettings.InstalledPrinters)
            {
                string driverName = WinSpoolPrinterInfo.GetPrinterDriverName(printer);
                if (driverName.IndexOf("Print2Email") != -1)
                {
                    name = printer;
                    break;
                }
            }
            return name;
        }


        /// <summary>
        /// Thin P/Invoke wrapper over the Windows spooler, used here to read a printer's driver
        /// name from its level-2 information.
        /// </summary>
        public class WinSpoolPrinterInfo
        {
            /// <summary>
            /// Passed to OpenPrinter. A default-constructed value has null pointers and zero
            /// DesiredAccess.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            public struct PRINTER_DEFAULTS
            {
                public IntPtr pDatatype;
                public IntPtr pDevMode;
                public Int32 DesiredAccess;
            }

            /// <summary>
            /// Managed mirror of the native PRINTER_INFO_2. Field order and types must match the
            /// native layout exactly, because PtrToStructure copies field by field from the buffer
            /// GetPrinter fills.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct PRINTER_INFO_2
            {
                [MarshalAs(UnmanagedType.LPWStr)]
                public string pServerName;

                [MarshalAs(UnmanagedType.LPWStr)]
                public string pPrinterName;

                [MarshalAs(UnmanagedType.LPWStr)]
                public string pShareName;

                [MarshalAs(UnmanagedType.LPWStr)]
                public string pPortName;

                [MarshalAs(UnmanagedType.LPWStr)]
                public string pDriverName;

                [MarshalAs(UnmanagedType.LPWStr)]
                public string pComment;

                [MarshalAs(UnmanagedType.LPWStr)]
                public string pLocation;

                /// <summary>
                /// Kept as a raw pointer into the buffer that GetPrinterInfo frees after the copy,
                /// so it no longer points to valid memory once that method returns.
                /// </summary>
                public IntPtr pDevMode;

                [MarshalAs(UnmanagedType.LPWStr)]
                public string pSepFile;

                [MarshalAs(UnmanagedType.LPWStr)]
                public string pPrintProcessor;

                [MarshalAs(UnmanagedType.LPWStr)]
                public string pDatatype;

                [MarshalAs(UnmanagedType.LPWStr)]
                public string pParameters;

                public IntPtr pSecurityDescriptor;

                public uint Attributes;

                public uint Priority;

                public uint DefaultPriority;

                public uint StartTime;

                public uint UntilTime;

                public uint Status;

                public uint cJobs;

                public uint AveragePPM;
            };

            /// <summary>
            /// Declared with CharSet.Unicode to match the wide-string structure above, so printer
            /// names pass as UTF-16.
            /// </summary>
            [DllImport("winspool.drv",
            CharSet = CharSet.Unicode, SetLastError = true)]
            public static extern Int32 OpenPrinter(string pPrinterName,
            out IntPtr phPrinter, ref PRINTER_DEFAULTS pDefault);

            /// <summary>
            /// GetPrinterInfo calls this twice: first with a null buffer and zero size to learn
            /// dwNeeded, then with a buffer of that size.
            /// </summary>
            [DllImport("winspool.drv", 
            CharSet = CharSet.Unicode, SetLastError = true)]
            public static extern bool GetPrinter(IntPtr hPrinter, Int32 dwLevel,
            IntPtr pPrinter, Int32 dwBuf,
            out Int32 dwNeeded);

        /// <summary>
        /// Releases the handle that OpenPrinter returned.
        /// </summary>
        [DllImport("winspool.drv", SetLastError = true)]
            public static extern Int32 ClosePrinter(IntPtr hPrinter);

            /// <summary>
            /// Returns null when the spooler reports no size or the second GetPrinter fails, so
            /// callers must test HasValue.
            /// </summary>
            public static PRINTER_INFO_2? GetPrinterInfo(string printerName)
            {
                IntPtr hPrinter;
                PRINTER_DEFAULTS defaults = new PRINTER_DEFAULTS();
                PRINTER_INFO_2? info = null;

                OpenPrinter(printerName, out hPrinter, ref defaults);

                Int32 dwNeeded = 0;
                // The first call only queries the size, and only its dwNeeded output is used. For
                // example, a reported 600 leads to a 600-byte unmanaged buffer for the real call.
                bool result = GetPrinter(hPrinter, 2, IntPtr.Zero, 0, out dwNeeded);
                if (dwNeeded > 0)
                {
                    IntPtr p = Marshal.AllocHGlobal(dwNeeded);
                    result = GetPrinter(hPrinter, 2, p, dwNeeded, out dwNeeded);
                    if (result)
                    {
                        info = (PRINTER_INFO_2)Marshal.PtrToStructure(p,
                        typeof(PRINTER_INFO_2));
                    }
                    // Freeing here is fine because PtrToStructure has already copied the strings
                    // into managed memory, so the returned struct's string fields do not depend on
                    // this buffer.
                    Marshal.FreeHGlobal(p);
                }

                // Reached on every path after OpenPrinter, whether or not the info was read.
                ClosePrinter(hPrinter);

                return info;
            }

            /// <summary>
            /// Maps missing printer info to "", which GetP2EPrinterName's IndexOf test treats as no
            /// match.
            /// </summary>
            public static string GetPrinterDriverName(string printerName)
            {
                PRINTER_INFO_2? info = GetPrinterInfo(printerName);
                if (info.HasValue)
                {
                    return info.Value.pDriverName;
                }
                else
                {
                    return "";
                }
            }
        }


        /*********************** Event Handlers ***************************************/

        /*
         * GetAppDir(): 
         * 
         * returns the application path to the current P2E Server EXE by reading from P2E's registry.
         */
        public static string GetAppDir()
        {
            string strPath;
            // Looks up IDS_REGISTRY_KEY under IDS_REGISTRY_PATH_DEMO first and returns it at once
            // if present, so that location wins when both exist. The cast expects a string value.
            object oRes = Registry.GetValue(global::OfficeAddin.Properties.Resources.IDS_REGISTRY_PATH_DEMO, 
                global::OfficeAddin.Properties.Resources.IDS_REGISTRY_KEY, null);
            if (oRes != null)
            {
                strPath = (string)oRes;
                return strPath;
            }

            strPath = "";

            if (strPath.Length == 0)
            {
                // Second lookup, under IDS_REGISTRY_PATH. Null is returned when neither location
                // has the value, and StartApp treats that like an empty string.
                oRes = Registry.GetValue(global::OfficeAddin.Properties.Resources.IDS_REGISTRY_PATH, 
                    global::OfficeAddin.Properties.Resources.IDS_REGISTRY_KEY, null);
                if (oRes != null)
                {
                    strPath = (string)oRes;
                    return strPath;
                }
            }

            return null;
        }

        /*
         * StartApp():
         * 
         * Launch the Print 2 Email Server service.
         * 
         */
        void StartApp()
        {
            // The executable name is added to the stored folder with a backslash; for example,
            // D:\Apps gives D:\Apps\Prn2EmlServer.exe.
            string strExePath = GetAppDir();
            string strPrn2EmlServerExe = "";
            if (!string.IsNullOrEmpty(strExePath))
            {
                strPrn2EmlServerExe = strExePath + "\\Prn2EmlServer.exe";
            }
            else
            {
                // A null or empty folder shows IDS_PRODUCT_REGISTRY and returns without launching
                // anything.
                System.Windows.Forms.MessageBox.Show(OfficeAddin.Properties.
                        Resources.IDS_PRODUCT_REGISTRY, OfficeAddin.Properties
                        .Resources.IDS_MSGDLG_CAPTION,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }


            // With UseShellExecute false the file is started directly as a process, so the path
            // must name an executable. Process.Start throws if the file is missing, and this
            // method does not catch it.
            Process process = new Process();
            ProcessStartInfo processStartInfo = new ProcessStartInfo(strPrn2EmlServerExe);
            processStartInfo.UseShellExecute = false;
            process.StartInfo = processStartInfo;
            process.Start();
        }

        /* 
         * btnPrint_Click:
         * 
         * Handles the printing of the document with Print2Email Server
         * printer driver. 
         */
        public void btnPrint_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // Registration is checked before any host or document test.
            if (!IsPrint2EmailRegistered())
            {
                System.Windows.Forms.MessageBox.Show(global::OfficeAddin.
                    Properties.Resources.IDS_PRODUCT_REGISTER, global::
                    OfficeAddin.Properties.Resources.IDS_MSGDLG_CAPTION,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // The host branches follow the same Word, Excel, PowerPoint order as OnConnection.
            // Each shows IDS_NOT_OPEN when nothing is open, because the print helpers use
            // ActiveDocument, ActiveWorkbook or ActivePresentation.
            if (wordApp != null)
            {
                if (wordApp.Documents.Count == 0)
                {
                    System.Windows.Forms.MessageBox.Show(OfficeAddin.Properties.Resources.IDS_NOT_OPEN,
                    OfficeAddin.Properties.Resources.IDS_MSGDLG_CAPTION, MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                    return;
                }
                PrintWordDocument();
            }
            else if (excelApp != null)
            {
                if (excelApp.Workbooks.Count == 0)
                {
                    System.Windows.Forms.MessageBox.Show(OfficeAddin.Properties.Resources.
                        IDS_NOT_OPEN, OfficeAddin.
                        Properties.Resources.IDS_MSGDLG_CAPTION, MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    return;
                }
                PrintExcelDocument();
            }
            else if (powerPointApp != null)
            {
                if (powerPointApp.Presentations.Count == 0)
                {
                    System.Windows.Forms.MessageBox.Show(OfficeAddin.Properties.Resources.
                       IDS_NOT_OPEN, OfficeAddin.
                       Properties.Resources.IDS_MSGDLG_CAPTION, MessageBoxButtons.OK,
                       MessageBoxIcon.Information);
                    return;
                }
                PrintPowerPointDocument();
            }
        }

        /*
         * btnPrnSettings_Click:
         * 
         * Handles the printer settings. 
         */
        public void btnPrnSettings_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // Same registration gate as the other handlers.
            if (! IsPrint2EmailRegistered())
            {
                System.Windows.Forms.MessageBox.Show(global::OfficeAddin.
                    Properties.Resources.IDS_PRODUCT_REGISTER, global::
                    OfficeAddin.Properties.Resources.IDS_MSGDLG_CAPTION,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // A new COM object is created on each click and stored in the field. The handle
            // returned by the load call identifies the loaded device mode in every later get, set,
            // save and release call.
            devmode = new P2EDEVMODEClass();

            int handle = devmode.LoadBlackIceDEVMODE(m_strPrinter);
            // Zero means the load failed for m_strPrinter, which includes the case where no
            // matching printer was found. The handler returns before any release call.
            if (handle == 0)
            {
                System.Windows.Forms.MessageBox.Show(global::OfficeAddin
                    .Properties.Resources.IDS_ERROR_LOADING_DEVMODE,
                    global::OfficeAddin.Properties.Resources.IDS_MSGDLG_CAPTION, 
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Put the settings into the dialog
            OfficeAddin.PrnSettings psDlg = new OfficeAddin.PrnSettings(devmode.GetFileFormat(handle),
                devmode.GetColorDepth(handle),
                devmode.IsStartApplicationEnabled(handle) == 0 ? false : true,
                m_strPrinter);

            // The dialog is filled with the current file format, colour depth, start-application
            // flag (nonzero read as true) and printer name. Settings are written back only when it
            // closes with OK and reports m_bChanged.
            if (psDlg.ShowDialog() == DialogResult.OK)
            {
                // Set the new settings
                if (psDlg.m_bChanged)
                {
                    // Format and colour depth are copied whenever anything changed. The mail
                    // choice sets both the device mode's start-application option and the registry
                    // e-mail values, keeping the two in step.
                    devmode.SetFileFormat(psDlg.m_iFileFormat, handle);
                    devmode.SetColorDepth(psDlg.m_iColorDepth, handle);
                    if (psDlg.m_bEnableMail)
                    {
                        devmode.EnableStartApplication(handle);
                        EnableEmail(true);
                    }
                    else
                    {
                        devmode.DisableStartApplication(handle);
                        EnableEmail(false);
                    }

                    // Save Settings
                    if (devmode.SaveBlackIceDEVMODE(m_strPrinter, handle) == 0)
                    {
                        // A zero return from the save means failure. The user is told, but the
                        // handler still goes on to the Excel notice and the release.
                        System.Windows.Forms.MessageBox.Show(OfficeAddin.Properties.
                            Resources.IDS_ERROR_SAVING_DEVMODE, OfficeAddin.Properties.
                            Resources.IDS_MSGDLG_CAPTION, MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
                    }

                    // Only Excel gets the extra IDS_EXCEL_WARNING notice after a settings change.
                    if (excelApp != null)
                    {
                        System.Windows.Forms.MessageBox.Show(OfficeAddin.Properties.Resources.
                        IDS_EXCEL_WARNING, OfficeAddin.
                        Properties.Resources.IDS_MSGDLG_CAPTION, MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    }
                }
            }

            // Release DEVMODE
            devmode.ReleaseBlackIceDEVMODE(handle);

        }

        /*
         * btnStart_Click:
         * 
         * Handles the Start Print2Email Server link.
         */
        public void btnStart_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // Same registration gate, then StartApp resolves and launches the server executable.
            if (!IsPrint2EmailRegistered())
            {
                System.Windows.Forms.MessageBox.Show(global::OfficeAddin.
                    Properties.Resources.IDS_PRODUCT_REGISTER, global::
                    OfficeAddin.Properties.Resources.IDS_MSGDLG_CAPTION,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            StartApp();
        }


        /// <summary>
        /// Writes two DWORD values under the current-user key named in the calls; Registry.SetValue
        /// creates that key if it is absent. Enabling and disabling write different value pairs,
        /// and both values are written together on each path.
        /// </summary>
        void EnableEmail(bool bEnable)
        {
            if (bEnable)
            {
                Registry.SetValue("HKEY_CURRENT_USER\\Software\\Print2Email Server",
                    "Email Type", 0, RegistryValueKind.DWord);

                Registry.SetValue("HKEY_CURRENT_USER\\Software\\Print2Email Server",
                    "Ask E-Mail Provider Every Time", 1, RegistryValueKind.DWord);
            }
            else
            {
                Registry.SetValue("HKEY_CURRENT_USER\\Software\\Print2Email Server",
                    "Email Type", 2, RegistryValueKind.DWord);

                Registry.SetValue("HKEY_CURRENT_USER\\Software\\Print2Email Server",
                    "Ask E-Mail Provider Every Time", 0, RegistryValueKind.DWord);
            }
        }

        /*
         * 
         * PrintWordDocument:
         * 
         * Print the word document using Print2Email's printer while
         * preserving the user's current printer.
         * 
         */
        void PrintWordDocument()
        {
            // The user's printer is saved first and restored after PrintOut, because setting
            // Word's ActivePrinter changes the application-wide printer.
            string prevPrinter = wordApp.ActivePrinter;

            // PrintOut takes every argument positionally by ref, so each slot needs its own
            // object, and the argN names hold Missing. Range is third (whole document), Copies
            // eighth (1), PageType tenth (all pages) and PrintToFile eleventh (false).
            object missing = System.Reflection.Missing.Value;
            object arg1 = System.Reflection.Missing.Value;
            object arg2 = System.Reflection.Missing.Value;
            object printRange = Microsoft.Office.Interop.Word.WdPrintOutRange.wdPrintAllDocument;//the entire document
            object arg3 = System.Reflection.Missing.Value;
            object arg4 = System.Reflection.Missing.Value;
            object arg5 = System.Reflection.Missing.Value;
            object arg6 = System.Reflection.Missing.Value;
            object copies = 1;//number of copies to print
            object arg7 = System.Reflection.Missing.Value;
            object pageType = Microsoft.Office.Interop.Word.WdPrintOutPages.wdPrintAllPages;
            object oFalse = false;
            object arg8 = System.Reflection.Missing.Value;
            object arg9 = System.Reflection.Missing.Value;
            object arg10 = System.Reflection.Missing.Value;
            object arg11 = System.Reflection.Missing.Value;
            object arg12 = System.Reflection.Missing.Value;
            object arg13 = System.Reflection.Missing.Value;

            // Switches Word to the printer found at connect time just for this job; the line after
            // PrintOut puts the saved name back.
            wordApp.ActivePrinter = m_strPrinter;
            wordApp.ActiveDocument.PrintOut(ref missing, ref arg1, ref printRange, ref arg2, ref arg3, ref arg4, ref arg5,
            ref copies, ref arg6, ref pageType, ref oFalse, ref arg7, ref arg8, ref arg9, ref arg10, ref arg11, ref arg12,
            ref arg13);
            wordApp.ActivePrinter = prevPrinter;

        }

        /*
         * PrintExcelDocument:
         * 
         * uses the printer object's print out method to trigger P2E to send out
         * printouts of the excel rows and col's in each worksheet mapped to the given 
         * printer driver Print2Email Server.
         * 
         * No change of printers was required for this application.
         * 
         */
        void PrintExcelDocument()
        {
            // Excel's Workbook.PrintOut takes the printer as its fifth argument, so the printer is
            // not switched or restored. The call prints one copy with preview left at its default
            // and PrintToFile false.
            excelApp.ActiveWorkbook.PrintOut(System.Reflection.Missing.Value, System.Reflection.Missing.Value, 
                1, System.Reflection.Missing.Value,m_strPrinter, false);

        }

        /*
         * PrintPowerPointDocument:
         *
         * Print the PowerPoint document using Print2Email's printer while
         * preserving the user's current printer.
         *
         */
        private void PrintPowerPointDocument()
        {
            // Same save, switch and restore pattern as Word, applied to the active presentation's
            // PrintOptions rather than the application.
            string prevPrinter = powerPointApp.ActivePresentation.PrintOptions.ActivePrinter;

            powerPointApp.ActivePresentation.PrintOptions.ActivePrinter = m_strPrinter;

            // Prints one copy with collation off to the printer just set. The original printer is
            // restored on the next line.
            powerPointApp.ActivePresentation.PrintOut(-1, -1, "", 1, MsoTriState.msoFalse);

            powerPointApp.ActivePresentation.PrintOptions.ActivePrinter = prevPrinter;
        }


        /*
         * GetComImage():
         * 
         * Returns a Com Image from the given .NET image.
         * 
         */
        IPictureDisp GetComImage(System.Drawing.Image image)
        {
            // Returns null if the conversion throws, after showing the exception message to the
            // user.
            IPictureDisp ipictureDisp = null;

            try
            {
                // Adding to an ImageList resizes the image to the list's ImageSize, 16 by 16 by
                // default, so a toolbar-sized picture is what gets converted.
                System.Windows.Forms.ImageList imgList = new System.Windows.Forms.ImageList();

                imgList.Images.Add(image);
                ipictureDisp = ComImageConverter.Convert(imgList.Images[0]);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error while converting toolbar icon\n" + ex.Message);
            }
            return ipictureDisp;
        } //GetComImage

        /*
         * 
         * Convert image from System Image to IPictureDisp format
         * 
         */
        public sealed class ComImageConverter : AxHost
        {
            /// <summary>
            /// The private constructor means the class cannot be instantiated from outside. It
            /// exists to reach AxHost's protected static GetIPictureDispFromPicture.
            /// </summary>
            private ComImageConverter()
                : base(null)
            {
            }

            /// <summary>
            /// Exposes the protected AxHost helper as a public static method and casts its result
            /// to IPictureDisp for use as a button Picture or Mask.
            /// </summary>
            public static IPictureDisp Convert(System.Drawing.Image image)
            {
                return (IPictureDisp)AxHost.GetIPictureDispFromPicture(image);
            }
        }    //ComImageConverter 
    }
}
