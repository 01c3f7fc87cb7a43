/*
 * Checks which steps the wizard registers on load, which it adds after the first Next, and how
 * they are linked.
 */
using Torletia.Install.Wizard.Steps;
using Xunit;

namespace Torletia.Install.Tests
{
	public class WizardTests
	{
		[Fact]
		public void LoadRegistersDefaultStepsAndNextAddsTheRestAfterLicensing()
		{
			using (InstallWizard wizard = WizardDriver.Open())
			{
				Assert.IsType<SelectPackagesStep>(wizard.CurrentStep);
				Assert.NotNull(wizard.GetStep("sqlserver"));
				Assert.NotNull(wizard.GetStep("licensing"));
				Assert.Equal("Hotfix 2.4.0.1", ((SelectPackagesStep)wizard.CurrentStep).SelectedPackages[0].Name);
				// Back is disabled on the first step.
				Assert.False(WizardDriver.Find<System.Windows.Forms.Button>(wizard, "back").Enabled);

				// The closer, finished and failure steps appear only after the package selection
				// is confirmed.
				WizardDriver.Next(wizard);

				Assert.IsType<SelectSQLAndIISStep>(wizard.CurrentStep);
				Assert.NotNull(wizard.GetStep("closer"));
				Assert.NotNull(wizard.GetStep("finished"));
				Assert.NotNull(wizard.GetStep("failure"));
				// Licensing and overview are linked in both directions.
				Assert.Equal("overview", wizard.GetStep("licensing").NextStep);
				Assert.Equal("licensing", wizard.GetStep("overview").PreviousStep);

				// Back from the SQL step returns to package selection.
				WizardDriver.Find<System.Windows.Forms.Button>(wizard, "back").PerformClick();
				Assert.IsType<SelectPackagesStep>(wizard.CurrentStep);
			}
		}
	}
}
