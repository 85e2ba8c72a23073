/*
 * Checks how StartApp finds the server: it has to start it from the folder in the demo value even
 * when the other value names a missing folder, and without an install folder show the registry
 * message and start nothing. A started server is seen by its log next to the test assembly.
 */
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using OfficeAddin.Properties;
using Xunit;

public class ServerTests
{
    private static readonly string Folder = Path.GetDirectoryName(typeof(ServerTests).Assembly.Location);
    private static readonly string Log = Path.Combine(Folder, "Prn2EmlServer.log");

    [Fact]
    public void StartAppStartsTheServerFromTheInstallFolderTheDemoKeyFirst()
    {
        File.Delete(Log);
        Registry.SetValue(Resources.IDS_REGISTRY_PATH_DEMO, Resources.IDS_REGISTRY_KEY, Folder);
        Registry.SetValue(Resources.IDS_REGISTRY_PATH, Resources.IDS_REGISTRY_KEY, Path.Combine(Folder, "missing"));
        try
        {
            Helpers.Call(new MyAddin1.Connect(), "StartApp");

            // The server runs as its own process, so its log is polled for up to ten seconds.
            for (Stopwatch wait = Stopwatch.StartNew(); !File.Exists(Log) && wait.ElapsedMilliseconds < 10000; )
                Thread.Sleep(50);
            Assert.Equal("Print2Email Server started", File.ReadAllText(Log).Trim());
        }
        finally
        {
            Helpers.DeleteValue(Resources.IDS_REGISTRY_PATH_DEMO, Resources.IDS_REGISTRY_KEY);
            Helpers.DeleteValue(Resources.IDS_REGISTRY_PATH, Resources.IDS_REGISTRY_KEY);
        }
    }

    [Fact]
    public void StartAppWithoutInstallFolderSaysSoAndStartsNothing()
    {
        File.Delete(Log);

        var messages = Helpers.Answering(() => Helpers.Call(new MyAddin1.Connect(), "StartApp"));

        Assert.Equal(new[] { Resources.IDS_PRODUCT_REGISTRY }, messages);
        // Gives a server started by mistake time to write its log.
        Thread.Sleep(500);
        Assert.False(File.Exists(Log));
    }
}
