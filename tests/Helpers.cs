using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests run one at a time (see the assembly attribute), since they share Console.Out, the registry
/// and the open forms.
/// </summary>
static class Helpers
{
    // The queues that prepare-machine.sh adds: the Print2Email printer and the user's own (default) printer.
    public const string P2EPrinter = "Print2Email";
    public const string UserPrinter = "UserPrinter";

    public static object Call(object target, string method, params object[] args)
    {
        // NonPublic lets tests call private members. An overloaded name throws
        // AmbiguousMatchException; an unknown one gives null and so a NullReferenceException.
        return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Invoke(target, args);
    }

    // Runs action; a WinForms timer hands each modal form it opens to answer (by default: close it).
    // Returns the text of each message box shown.
    public static List<string> Answering(Action action, Action<Form> answer = null)
    {
        var messages = new List<string>();
        // A WinForms timer ticks only through a message loop, so it fires while a modal form's own
        // loop runs inside action.
        var timer = new Timer { Interval = 50 };
        timer.Tick += (sender, e) =>
        {
            Form form = Application.OpenForms.Cast<Form>().LastOrDefault(open => open.Visible && open.Modal);
            if (form == null)
                return;
            // Forms with a private msgbox_text field are taken as message boxes, and that field's
            // text is recorded.
            FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            if (text != null)
                messages.Add((string)text.GetValue(form));
            (answer ?? (dialog => dialog.Close()))(form);
        };
        timer.Start();
        try
        {
            action();
        }
        finally
        {
            // Disposing stops the timer, so later tests see no stray ticks.
            timer.Dispose();
        }
        return messages;
    }

    // Runs action and returns what it wrote to standard output.
    public static string Output(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    // Deletes a value named by a full key name, as Connect reads them.
    public static void DeleteValue(string keyName, string valueName)
    {
        // This splits only at the first backslash: "HKEY_CURRENT_USER\Software\X" gives the hive
        // name and "Software\X". Any hive but HKEY_LOCAL_MACHINE is taken as HKEY_CURRENT_USER.
        string[] parts = keyName.Split(new[] { '\\' }, 2);
        RegistryKey hive = parts[0] == "HKEY_LOCAL_MACHINE" ? Registry.LocalMachine : Registry.CurrentUser;
        // A missing key or value is not an error.
        using (RegistryKey key = hive.OpenSubKey(parts[1], true))
            key?.DeleteValue(valueName, false);
    }
}
