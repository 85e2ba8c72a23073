// Stand-in for PowerPoint's object model (Microsoft.Office.Interop.PowerPoint): presentations opened by name,
// each with its print options' active printer, and PrintOut, which "prints" by writing the presentation's
// name and that printer to standard output.
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public class Application
    {
        public CommandBars CommandBars { get; } = new CommandBars();
        public Presentations Presentations { get; } = new Presentations();
        /// <summary>
        /// With no presentation open this stub gives null, where PowerPoint throws.
        /// </summary>
        public Presentation ActivePresentation => Presentations.Count == 0 ? null : Presentations[Presentations.Count - 1];
    }

    public class Presentations : List<Presentation>
    {
        public Presentation Open(string FileName)
        {
            Presentation presentation = new Presentation { Name = Path.GetFileName(FileName) };
            Add(presentation);
            return presentation;
        }
    }

    public class PrintOptions
    {
        public string ActivePrinter { get; set; } = new PrinterSettings().PrinterName;
    }

    public class Presentation
    {
        public string Name { get; set; }
        public PrintOptions PrintOptions { get; } = new PrintOptions();

        public void PrintOut(int From, int To, string PrintToFile, int Copies, MsoTriState Collate)
        {
            Console.WriteLine("PowerPoint printed {0} on {1}", Name, PrintOptions.ActivePrinter);
        }
    }
}
