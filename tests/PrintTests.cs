using System.Collections.Generic;
using Microsoft.Office.Core;
using OfficeAddin.Properties;
using Xunit;

public class PrintTests
{
    [Fact]
    public void PrintButtonWithoutLicenceSaysNotRegisteredAndPrintsNothing()
    {
        dynamic word = Program.StartOffice("word", new[] { "report.docx" });
        Program.ConnectAddIn(word);
        CommandBar toolbar = word.CommandBars["Black Ice P2E Toolbar"];
        var print = (CommandBarButton)toolbar.Controls["Print with Print2Email Server"];

        List<string> messages = null;
        // Answering closes the message box from its timer, and Output catches any printout, so an
        // empty string means nothing was printed.
        string output = Helpers.Output(() => messages = Helpers.Answering(print.Execute));

        Assert.Equal(new[] { Resources.IDS_PRODUCT_REGISTER }, messages);
        Assert.Equal("", output);
    }

    [Theory]
    [InlineData("word", "PrintWordDocument")]
    [InlineData("excel", "PrintExcelDocument")]
    [InlineData("powerpoint", "PrintPowerPointDocument")]
    public void PrintsTheActiveDocumentOnThePrint2EmailPrinterAndPutsTheUsersPrinterBack(string host, string print)
    {
        dynamic application = Program.StartOffice(host, new[] { "first.doc", "active.doc" });
        MyAddin1.Connect addIn = Program.ConnectAddIn(application);

        string output = Helpers.Output(() => Helpers.Call(addIn, print));

        // Only the last-opened document, which the stubs treat as active, may appear, and only
        // once.
        Assert.Matches("^\\w+ printed active\\.doc on " + Helpers.P2EPrinter + "\r?\n$", output);
        if (host == "word")
            Assert.Equal(Helpers.UserPrinter, application.ActivePrinter);
        if (host == "powerpoint")
            Assert.Equal(Helpers.UserPrinter, application.ActivePresentation.PrintOptions.ActivePrinter);
    }
}
