/*
 * Walks the wizard to the license step and checks that Next follows the accept checkbox before
 * moving to the overview.
 */
using System.Windows.Forms;
using Torletia.Install.Wizard.Steps;
using Xunit;

namespace Torletia.Install.Tests
{
	public class LicenseStepTests
	{
		[Fact]
		public void NextIsOnOnlyWhileTheLicenseIsAccepted()
		{
			using (InstallWizard wizard = WizardDriver.Open())
			{
				WizardDriver.Next(wizard);
				WizardDriver.Find<TextBox>(wizard, "textBoxServer").Text = WizardDriver.Server;
				WizardDriver.Next(wizard);
				Assert.IsType<LicenseStep>(wizard.CurrentStep);
				// Nothing is accepted yet, so Next starts disabled.
				Assert.False(wizard.NextEnabled);

				WizardDriver.Find<CheckBox>(wizard, "checkBoxAccept").Checked = true;
				Assert.True(wizard.NextEnabled);
				WizardDriver.Next(wizard);

				Assert.IsType<OverviewStep>(wizard.CurrentStep);
			}
		}
	}
}
