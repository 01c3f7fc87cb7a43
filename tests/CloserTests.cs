/*
 * End-to-end tests that walk the installer from the overview through installation, using
 * WizardDriver to click Next and pump the message loop. They check the hotfix outcome in both the
 * site folder and the database, and what a repeat run offers. They also check two failure paths:
 * one where the database cannot be reached, and one where the database script ran but a later file
 * step failed.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Torletia.Install.Wizard.Controls;
using Torletia.Install.Wizard.Data;
using Torletia.Install.Wizard.Steps;
using Xunit;

namespace Torletia.Install.Tests
{
	public class CloserTests
	{
		/// <summary>
		/// Returns the step titles the overview's bullet list shows, in display order.
		/// </summary>
		private static string[] Overview(InstallWizard wizard)
		{
			return WizardDriver.Find<BulletList>(wizard, "bulletListOverview").Items.Cast<string>().ToArray();
		}

		private static void Install(InstallWizard wizard)
		{
			// The install runs while the wizard keeps handling messages, so pumping is required
			// until one of the two end steps is reached; PumpUntil fails the test after 60
			// seconds.
			WizardDriver.Next(wizard);
			WizardDriver.PumpUntil(() => wizard.CurrentStep is FinishedStep || wizard.CurrentStep is FailureStep);
		}

		[Fact]
		public void InstallsTheHotfixAndASecondRunOnlyUpdatesFiles()
		{
			WizardDriver.SetInstalledVersion("2.4.0.0");
			string site = "/tmp/torletia-stubs/sites/default";
			using (InstallWizard wizard = WizardDriver.ToOverview())
			{
				Assert.Equal(new[] { "Update Database", "Update Files" }, Overview(wizard));
				Install(wizard);

				Assert.IsType<FinishedStep>(wizard.CurrentStep);
				Assert.True(File.Exists(Path.Combine(site, "Content/Hotfix2401.txt")));
				Assert.Equal("2.4.0.1", File.ReadAllText(Path.Combine(site, "Torletia/Versions/sc2401")));
				Assert.Equal("2.4.0.1", DatabaseHelper.GetSetting("starcommunity_version"));

				// Leaving the finished step removes the "Setup Data" folder relative to the
				// working directory.
				WizardDriver.Next(wizard);
				Assert.False(Directory.Exists("Setup Data"));
			}
			using (InstallWizard wizard = WizardDriver.ToOverview())
			{
				Assert.Equal(new[] { "Update Files" }, Overview(wizard));
			}
		}

		[Fact]
		public void AFailureEndsOnTheFailureStepWithTheDatabaseRolledBack()
		{
			WizardDriver.SetInstalledVersion("2.4.0.0");
			using (InstallWizard wizard = WizardDriver.ToOverview())
			{
				// Set after ToOverview, so only the install itself uses this unreachable
				// connection string.
				DatabaseHelper.ConnectionString = "Data Source=127.0.0.1,1;User ID=sa";
				Install(wizard);
				Assert.IsType<FailureStep>(wizard.CurrentStep);
			}

			// A file where the version folder goes fails the install after the database script ran.
			string blocker = "/tmp/torletia-stubs/sites/community/Torletia";
			File.WriteAllText(blocker, "");
			try
			{
				using (InstallWizard wizard = WizardDriver.ToOverview())
				{
					// Index 1 is the Community Site, whose folder holds the blocking file.
					WizardDriver.Find<ComboBox>(wizard.GetStep("sqlserver"), "comboBoxWebSites").SelectedIndex = 1;
					Install(wizard);
					Assert.IsType<FailureStep>(wizard.CurrentStep);
					Assert.Equal("2.4.0.0", DatabaseHelper.GetSetting("starcommunity_version"));
				}
			}
			finally
			{
				// Removed even when an assertion fails, so later tests can create the Torletia
				// folder.
				File.Delete(blocker);
			}
		}
	}
}
