/*
 * Tests the SQL and IIS step's site list and connection handling, and DatabaseHelper's batch
 * execution inside a transaction.
 */
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Torletia.Install.Wizard.Data;
using Torletia.Install.Wizard.Steps;
using Xunit;

namespace Torletia.Install.Tests
{
	public class SqlAndIisStepTests
	{
		[Fact]
		public void ListsSitesAndAValidConnectionMovesOnAndReadsSettings()
		{
			WizardDriver.SetInstalledVersion("2.4.0.0");
			using (InstallWizard wizard = WizardDriver.Open())
			{
				WizardDriver.Next(wizard);
				ComboBox sites = WizardDriver.Find<ComboBox>(wizard, "comboBoxWebSites");
				// The two sites are listed in this order; index 1 is used below.
				Assert.Equal(new[] { "Default Web Site", "Community Site" }, new[] { sites.Items[0].ToString(), sites.Items[1].ToString() });
				sites.SelectedIndex = 1;
				// Selecting a site sets IISPath to that site's folder.
				Assert.Equal("/tmp/torletia-stubs/sites/community", ((SelectSQLAndIISStep)wizard.CurrentStep).IISPath);

				WizardDriver.Find<TextBox>(wizard, "textBoxServer").Text = WizardDriver.Server;
				WizardDriver.Next(wizard);

				Assert.IsType<LicenseStep>(wizard.CurrentStep);
				// Settings are readable once the step has connected: a known name returns its
				// value, an unknown name returns null.
				Assert.Equal("2.4.0.0", DatabaseHelper.GetSetting("starcommunity_version"));
				Assert.Null(DatabaseHelper.GetSetting("no_such_setting"));
			}
		}

		[Fact]
		public void BatchesSplitAtGoApplyOnCommitAndNoneAfterRollback()
		{
			// Two batches separated by GO lines; the second separator is lowercase, so splitting
			// must ignore case.
			string script = "CREATE TABLE tblBatchTest (Name NVARCHAR(50))\nGO\nINSERT INTO tblBatchTest (Name) VALUES ('row')\ngo\n";
			using (SqlConnection connection = new SqlConnection(WizardDriver.ConnectionString))
			{
				connection.Open();
				SqlTransaction transaction = connection.BeginTransaction();
				new DatabaseHelper().ExecuteNonQueryBatch(new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(script))), transaction);
				transaction.Rollback();
				// After rollback, neither batch remains: the table does not exist.
				Assert.Equal("0", new SqlCommand("SELECT COUNT(*) FROM sqlite_master WHERE name = 'tblBatchTest'", connection).ExecuteScalar());

				transaction = connection.BeginTransaction();
				new DatabaseHelper().ExecuteNonQueryBatch(new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(script))), transaction);
				transaction.Commit();
				// After commit, both batches apply: the table exists and holds the one inserted
				// row.
				Assert.Equal("1", new SqlCommand("SELECT COUNT(*) FROM tblBatchTest", connection).ExecuteScalar());
			}
		}
	}
}
