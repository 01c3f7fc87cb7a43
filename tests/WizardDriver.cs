using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Windows.Forms;
using Torletia.Install.Wizard.Data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Torletia.Install.Tests
{
	/// <summary>
	/// Drives the installer as a user does, against the stand-ins that stubs/start runs.
	/// </summary>
	public static class WizardDriver
	{
		public const string Server = "127.0.0.1,14330";
		public const string ConnectionString = "Data Source=" + Server + ";User ID=sa";

		public static InstallWizard Open()
		{
			InstallWizard wizard = new InstallWizard();
			wizard.Show();
			return wizard;
		}

		public static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true)[0];
		}

		public static void Next(InstallWizard wizard)
		{
			Find<Button>(wizard, "next").PerformClick();
		}

		/// <summary>Opens the wizard and walks it to the overview with the stand-in database.</summary>
		public static InstallWizard ToOverview()
		{
			InstallWizard wizard = Open();
			Next(wizard);
			Find<TextBox>(wizard, "textBoxServer").Text = Server;
			Find<TextBox>(wizard, "textBoxUserName").Text = "sa";
			Next(wizard);
			Find<CheckBox>(wizard, "checkBoxAccept").Checked = true;
			Next(wizard);
			return wizard;
		}

		public static void PumpUntil(Func<bool> done)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done() && watch.Elapsed < TimeSpan.FromSeconds(60))
				Application.DoEvents();
			Assert.True(done());
		}

		/// <summary>Sets the version an installed product records in the stand-in database.</summary>
		public static void SetInstalledVersion(string version)
		{
			using (SqlConnection connection = new SqlConnection(ConnectionString))
			{
				SqlCommand command = new SqlCommand("UPDATE tblSettings SET Value = @Value WHERE Name = @Name", connection);
				command.Parameters.AddWithValue("@Value", version);
				command.Parameters.AddWithValue("@Name", "starcommunity_version");
				connection.Open();
				command.ExecuteNonQuery();
			}
		}
	}
}
