/*
 * Runs the setup's policy installer against a private copy of security.config and checks the code
 * group it adds, then that Uninstall, and Rollback after a fresh Install, each remove it again.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Linq;
using System.Security;
using Xunit;

public class SetupTests
{
    [Fact]
    public void InstallAddsTheOfficeAddInCodeGroupWithFullTrustForTheUrlToTheUserPolicyAndUninstallOrRollbackRemovesIt()
    {
        string config = Path.Combine(Path.GetTempPath(), "p2e-" + Guid.NewGuid());
        string policy = Path.Combine(config, "mono", "security.config");
        Directory.CreateDirectory(Path.GetDirectoryName(policy));
        File.Copy(Path.Combine(Path.GetDirectoryName(typeof(SetupTests).Assembly.Location), "security.config"), policy);
        // The installer is expected to find the user policy at mono/security.config under
        // XDG_CONFIG_HOME, which now points at the copy rather than the real one.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
        const string url = "file:///opt/print2email/officeaddin.dll";

        var installer = new SetupActions.PolicyInstaller { Context = new InstallContext(null, new[] { "custassembly=" + url }) };
        var state = new Hashtable();
        // Uninstall and Rollback are each handed the Hashtable filled by their own Install.
        installer.Install(state);

        // Looks for the group among the top-level CodeGroup's direct children by Name; Single also
        // fails if it was added twice.
        SecurityElement allCode = SecurityElement.FromString(File.ReadAllText(policy)).SearchForChildByTag("CodeGroup");
        SecurityElement group = allCode.Children.Cast<SecurityElement>().Single(child => child.Attribute("Name") == "OfficeAddIn");
        Assert.Equal(url, group.SearchForChildByTag("IMembershipCondition").Attribute("Url"));
        Assert.Equal("FullTrust", group.SearchForChildByTag("PermissionSet").Attribute("Name"));
        Assert.Equal("true", group.SearchForChildByTag("PermissionSet").Attribute("Unrestricted"));

        installer.Uninstall(state);
        Assert.DoesNotContain("OfficeAddIn", File.ReadAllText(policy));
        installer.Install(state = new Hashtable());
        installer.Rollback(state);
        Assert.DoesNotContain("OfficeAddIn", File.ReadAllText(policy));
        Directory.Delete(config, true);
    }
}
