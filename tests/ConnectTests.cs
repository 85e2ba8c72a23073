/*
 * Checks for each host that connecting the add-in twice leaves the toolbar found by name visible,
 * with exactly three enabled buttons with icons, in this order.
 */
using System.Linq;
using Microsoft.Office.Core;
using Xunit;

public class ConnectTests
{
    [Theory]
    [InlineData("word")]
    [InlineData("excel")]
    [InlineData("powerpoint")]
    public void ConnectingPutsTheToolbarWithItsThreeButtonsAndReusesThemOnTheNextConnection(string host)
    {
        dynamic application = Program.StartOffice(host, new string[0]);

        // The second connection has to reuse the first one's buttons; added duplicates would break
        // the caption list.
        Program.ConnectAddIn(application);
        Program.ConnectAddIn(application);

        CommandBar toolbar = application.CommandBars["Black Ice P2E Toolbar"];
        Assert.True(toolbar.Visible);
        Assert.Equal(new[] { "Print with Print2Email Server", "Printer Settings", "Start Print2Email Server" },
            toolbar.Controls.Select(button => button.Caption));
        Assert.All(toolbar.Controls.Cast<CommandBarButton>(), button => Assert.True(button.Enabled && button.FaceId > 0));
    }
}
