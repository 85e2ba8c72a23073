/*
 * Checks the settings dialog and the add-in's e-mail switch. The dialog opens on 1, 2 and false,
 * is read and perhaps changed from the timer, then closed with OK or Cancel; only a change
 * confirmed with OK may alter its fields or set the changed flag. EnableEmail is checked through
 * the two registry values it writes.
 */
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using OfficeAddin;
using Xunit;

public class SettingsTests
{
    [Theory]
    [InlineData(true, true)]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void DialogShowsItsValuesAndReportsAChangeOnlyOnOKWithANewValue(bool change, bool ok)
    {
        var dialog = new PrnSettings(1, 2, false, Helpers.P2EPrinter);
        string opened = null;

        Helpers.Answering(() => dialog.ShowDialog(), form =>
        {
            ComboBox[] lists = form.Controls.OfType<ComboBox>().ToArray();
            CheckBox mail = form.Controls.OfType<CheckBox>().Single();
            // Controls[0] is the printer label, the first control added to the form.
            opened = string.Join(",", form.Controls[0].Text, lists[0].SelectedIndex, lists[1].SelectedIndex, mail.Checked);
            if (change)
            {
                lists[1].SelectedIndex = 3;
                mail.Checked = true;
            }
            ((Button)(ok ? form.AcceptButton : form.CancelButton)).PerformClick();
        });

        // Change with OK gives colour depth 3 and mail true; Cancel, or OK without a change, keeps
        // 2 and false.
        bool changed = change && ok;
        Assert.Equal("Printer: Print2Email,1,2,False", opened);
        Assert.Equal(changed, dialog.m_bChanged);
        Assert.Equal(1, dialog.m_iFileFormat);
        Assert.Equal(changed ? 3 : 2, dialog.m_iColorDepth);
        Assert.Equal(changed, dialog.m_bEnableMail);
    }

    [Theory]
    [InlineData(true, 0, 1)]
    [InlineData(false, 2, 0)]
    public void EnableEmailSetsTheEmailTypeAndWhetherToAskForTheProvider(bool enable, int emailType, int ask)
    {
        Helpers.Call(new MyAddin1.Connect(), "EnableEmail", enable);

        const string key = "HKEY_CURRENT_USER\\Software\\Print2Email Server";
        Assert.Equal(emailType, Registry.GetValue(key, "Email Type", null));
        Assert.Equal(ask, Registry.GetValue(key, "Ask E-Mail Provider Every Time", null));
    }
}
