// The hosts' part, and no more: starts the Office stand-in (word, excel or powerpoint) with the named
// documents open, connects the add-in as Office does, lists its toolbar and clicks the buttons named after
// --click, in order. "setup URL" runs the setup's custom action as Windows Installer would.
using System;
using System.Collections;
using System.Configuration.Install;
using System.Linq;
using Extensibility;
using Microsoft.Office.Core;

public static class Program
{
    static int Main(string[] args)
    {
        // This branch needs exactly two arguments. "setup" with no URL or extra words falls
        // through to the host switch and gets the usage text.
        if (args.Length == 2 && args[0] == "setup")
        {
            SetupActions.PolicyInstaller installer = new SetupActions.PolicyInstaller();
            // A null log path means no install log. Each "key=value" string becomes
            // Context.Parameters[key].
            installer.Context = new InstallContext(null, new[] { "custassembly=" + args[1] });
            // The state is dropped, so this path has no way to uninstall.
            installer.Install(new Hashtable());
            Console.WriteLine("FullTrust granted to " + args[1]);
            return 0;
        }

        int click = Array.IndexOf(args, "--click");
        // For "word a.doc b.doc --click Print", click is 3: documents are a.doc and b.doc, buttons
        // are Print. With no arguments, Take(-1) gives an empty array.
        string[] documents = args.Skip(1).Take((click < 0 ? args.Length : click) - 1).ToArray();
        string[] buttons = args.Skip(click < 0 ? args.Length : click + 1).ToArray();
        // A null or unknown first argument, "Word" included, gives null here.
        dynamic application = StartOffice(args.FirstOrDefault(), documents);
        if (application == null)
        {
            Console.Error.WriteLine("usage: Example.exe word|excel|powerpoint [DOCUMENT...] [--click BUTTON...]\n" +
                "       Example.exe setup URL");
            return 2;
        }

        // The toolbar is looked up only after connecting; before that the indexer throws.
        ConnectAddIn(application);

        CommandBar toolbar = application.CommandBars["Black Ice P2E Toolbar"];
        Console.WriteLine(toolbar.Name + ":");
        foreach (CommandBarControl control in toolbar.Controls)
            Console.WriteLine("  " + control.Caption);
        foreach (string caption in buttons)
        {
            // A caption that is not on the toolbar throws and ends the run.
            Console.WriteLine("Clicking " + caption);
            ((CommandBarButton)toolbar.Controls[caption]).Execute();
        }
        return 0;
    }

    // Starts the Office stand-in named host with the documents open, the last one active; null for another name.
    public static dynamic StartOffice(string host, string[] documents)
    {
        // Matching is case-sensitive.
        switch (host)
        {
            case "word":
                Microsoft.Office.Interop.Word.Application word = new Microsoft.Office.Interop.Word.Application();
                Array.ForEach(documents, document => word.Documents.Open(document));
                return word;
            case "excel":
                Microsoft.Office.Interop.Excel.Application excel = new Microsoft.Office.Interop.Excel.Application();
                Array.ForEach(documents, document => excel.Workbooks.Open(document));
                return excel;
            case "powerpoint":
                Microsoft.Office.Interop.PowerPoint.Application powerPoint = new Microsoft.Office.Interop.PowerPoint.Application();
                Array.ForEach(documents, document => powerPoint.Presentations.Open(document));
                return powerPoint;
            default:
                return null;
        }
    }

    // Loads the add-in into the host application, as Office does.
    public static MyAddin1.Connect ConnectAddIn(object application)
    {
        IDTExtensibility2 addIn = new MyAddin1.Connect();
        Array custom = new object[0];
        // The add-in is passed as its own AddInInst, with an empty custom array, as at Office
        // startup.
        addIn.OnConnection(application, ext_ConnectMode.ext_cm_Startup, addIn, ref custom);
        return (MyAddin1.Connect)addIn;
    }
}
