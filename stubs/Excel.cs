// Stand-in for Excel's object model (Microsoft.Office.Interop.Excel): workbooks opened by name, and PrintOut,
// which "prints" by writing the workbook's name and the printer it was sent to to standard output.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public CommandBars CommandBars { get; } = new CommandBars();
        public Workbooks Workbooks { get; } = new Workbooks();
        public Workbook ActiveWorkbook => Workbooks.Count == 0 ? null : Workbooks[Workbooks.Count - 1];
    }

    /// <summary>
    /// Indexing here counts from 0, unlike Excel's Workbooks, which counts from 1.
    /// </summary>
    public class Workbooks : List<Workbook>
    {
        public Workbook Open(string Filename)
        {
            Workbook workbook = new Workbook { Name = Path.GetFileName(Filename) };
            Add(workbook);
            return workbook;
        }
    }

    public class Workbook
    {
        public string Name { get; set; }

        public void PrintOut(object From, object To, object Copies, object Preview, object ActivePrinter, object PrintToFile)
        {
            Console.WriteLine("Excel printed {0} on {1}", Name, ActivePrinter);
        }
    }
}
