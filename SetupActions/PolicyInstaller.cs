using System.ComponentModel;
using System.Configuration.Install;

namespace SetupActions {
	/// <summary>
	/// RunInstaller(true) lets installer tools and the setup's custom action find and run this
	/// class.
	/// </summary>
	[RunInstaller(true)]
	public class PolicyInstaller : Installer {
	    private System.ComponentModel.IContainer components;

		public PolicyInstaller() {
			InitializeComponent();
		}
	    
		// Override the 'Install' method.
		public override void Install(System.Collections.IDictionary stateSaver) {
			System.Security.Policy.PolicyLevel policyLevel;
			string assemblyPath;
			// Null when the custom action passes no custassembly; the UrlMembershipCondition
			// constructor then throws before any policy is changed.
			assemblyPath = Context.Parameters["custassembly"];
			// Keep the URL for Rollback and Uninstall.
			stateSaver["custassembly"] = assemblyPath;
			// The position of User in this walk is relied on here, unlike RemoveCodeGroup, which
			// finds User by its label.
			System.Collections.IEnumerator ienum = System.Security.SecurityManager.PolicyHierarchy();
			// These first two levels, Enterprise and Machine, are read and then overwritten.
			// Removing any MoveNext call would put the group at the wrong level.
			ienum.MoveNext();
			policyLevel = (System.Security.Policy.PolicyLevel)ienum.Current;
			ienum.MoveNext();
			policyLevel = (System.Security.Policy.PolicyLevel)ienum.Current;
			ienum.MoveNext();
			// Get the third policy level, which is User policy.
			policyLevel = (System.Security.Policy.PolicyLevel)ienum.Current;
			// Get the FullTrust permission set from the policy level.
			System.Security.PermissionSet permSet = policyLevel.GetNamedPermissionSet("FullTrust");
			// Create the policy statement from the permission set.
			System.Security.Policy.PolicyStatement policyStatement = new System.Security.Policy.PolicyStatement(permSet, System.Security.Policy.PolicyStatementAttribute.Nothing);
			// Create the URL membership condition to identify the URL
			// where the custom assembly is installed.
			System.Security.Policy.UrlMembershipCondition condition =
				new System.Security.Policy.UrlMembershipCondition(assemblyPath);
			// Create the code group and with the condition and policy statement.
			System.Security.Policy.CodeGroup group = new System.Security.Policy.UnionCodeGroup(condition, policyStatement);
			// Provide a name for the code group.
			group.Name = "OfficeAddIn";
			// Add the code group as a child of the User level All_Code group.
			policyLevel.RootCodeGroup.AddChild(group);
			// Save the policy levels.
			System.Security.SecurityManager.SavePolicy();
			// base.Install runs only after the policy has been saved, so if the save throws, it
			// never runs.
			base.Install(stateSaver);
		}
		// Override the 'Uninstall' and 'Rollback' methods to take the FullTrust code group away again.
		public override void Uninstall(System.Collections.IDictionary savedState) {
			RemoveCodeGroup((string)savedState["custassembly"]);
			base.Uninstall(savedState);
		}
		public override void Rollback(System.Collections.IDictionary savedState) {
			// Rollback can follow an Install that stopped before SavePolicy. No group then
			// matches, and the policy is just saved again.
			RemoveCodeGroup((string)savedState["custassembly"]);
			base.Rollback(savedState);
		}
		// Remove the OfficeAddIn code group for the URL from the User level All_Code group.
		private void RemoveCodeGroup(string assemblyPath) {
			// Equals compares the URL, so OfficeAddIn groups made for other URLs are left in
			// place.
			System.Security.Policy.UrlMembershipCondition condition =
				new System.Security.Policy.UrlMembershipCondition(assemblyPath);
			System.Collections.IEnumerator ienum = System.Security.SecurityManager.PolicyHierarchy();
			while (ienum.MoveNext()) {
				System.Security.Policy.PolicyLevel policyLevel = (System.Security.Policy.PolicyLevel)ienum.Current;
				// The loop works on a copy of Children so that RemoveChild does not change the
				// list being enumerated. Every match is removed, duplicates included.
				if (policyLevel.Label == "User")
					foreach (System.Security.Policy.CodeGroup group in new System.Collections.ArrayList(policyLevel.RootCodeGroup.Children))
						if (group.Name == "OfficeAddIn" && condition.Equals(group.MembershipCondition))
							policyLevel.RootCodeGroup.RemoveChild(group);
			}
			// This runs even when nothing was removed.
			System.Security.SecurityManager.SavePolicy();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
		}
	}
}
