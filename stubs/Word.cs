// Stand-in for Word's object model (Microsoft.Office.Interop.Word): documents opened by name, the active
// printer, and PrintOut, which "prints" by writing the document's name and that printer to standard output.
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    public enum WdPrintOutRange
    {
        wdPrintAllDocument = 0
    }

    public enum WdPrintOutPages
    {
        wdPrintAllPages = 0
    }

    public class Application
    {
        public Application()
        {
            Documents = new Documents(this);
        }

        /// <summary>
        /// This stub keeps the bare name; Word itself reports the printer with its port, as "name
        /// on port".
        /// </summary>
        public string ActivePrinter { get; set; } = new PrinterSettings().PrinterName;
        public CommandBars CommandBars { get; } = new CommandBars();
        public Documents Documents { get; }
        public Document ActiveDocument => Documents.Count == 0 ? null : Documents[Documents.Count - 1];
    }

    public class Documents : List<Document>
    {
        private readonly Application application;

        internal Documents(Application application)
        {
            this.application = application;
        }

        /// <summary>
        /// No file is read here; Word opens the file and fails when it does not exist.
        /// </summary>
        public Document Open(string FileName)
        {
            Document document = new Document(application, Path.GetFileName(FileName));
            Add(document);
            return document;
        }
    }

    public class Document
    {
        private readonly Application application;

        internal Document(Application application, string name)
        {
            this.application = application;
            Name = name;
        }

        public string Name { get; }

        public void PrintOut(ref object Background, ref object Append, ref object Range, ref object OutputFileName,
            ref object From, ref object To, ref object Item, ref object Copies, ref object Pages, ref object PageType,
            ref object PrintToFile, ref object Collate, ref object ActivePrinterMacGX, ref object ManualDuplexPrint,
            ref object PrintZoomColumn, ref object PrintZoomRow, ref object PrintZoomPaperWidth, ref object PrintZoomPaperHeight)
        {
            Console.WriteLine("Word printed {0} on {1}", Name, application.ActivePrinter);
        }
    }
}
