/*
 * Installs a product hotfix as one step of a setup wizard. GetOverview reads the stored database
 * version, decides whether the database script should run and whether the wizard may continue, and
 * returns the summary items. Execute then unpacks an embedded zip, copies its web files into the
 * IIS path and, if GetOverview chose to, runs the SQL script inside the caller's transaction. The
 * m_installDbHotfix field carries that decision from GetOverview to Execute.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Data.SqlClient;
using Torletia.Install.Wizard;
using Torletia.Install.Wizard.Steps;
using Torletia.Install.Wizard.Data;
using Torletia.Install.Wizard.Controls;
using Microsoft.Win32;

namespace Torletia.Install.StarCommunity.Hotfix2401
{
	public class Closer : CloserBase
	{
		/// <summary>
		/// Serves both as BaseName and as the key that names the unpacked resource folder.
		/// </summary>
		internal const string RESOURCE_NAME = "sc2401";
		internal const string STARCOMMUNITY_VERSION_KEY = @"starcommunity_version";
		internal const string HOTFIX_VERSION = "2.4.0.1";
		internal const string TARGET_VERSION = "2.4.0.0";
		/// <summary>
		/// Starts false, so the database script is skipped unless GetOverview has set it.
		/// </summary>
		private bool m_installDbHotfix;

		public Closer(BaseWizard wizard) : base(wizard)
		{
		}

		public override Version InstallVersion
		{
			get { return new Version(HOTFIX_VERSION); }
		}

		public override string BaseName
		{
			get { return RESOURCE_NAME; }
		}

		public override OverviewCollection GetOverview()
		{
			SelectPackagesStep selectPackages = (SelectPackagesStep)Wizard.GetStep("packages");

			// get currently installed version from db
			string dbVersion = DatabaseHelper.GetSetting(STARCOMMUNITY_VERSION_KEY);

			// if version is not present, set to minimum supported version
			if( dbVersion == null || dbVersion == "" ) dbVersion = TARGET_VERSION;

			Version appVer = new Version(TARGET_VERSION);
			// The Version constructor throws if the stored setting is not a well-formed version
			// string.
			Version dbVer = new Version(dbVersion);
			m_installDbHotfix = dbVer == appVer || selectPackages.SelectedPackages.Length != 1;
			if( dbVer > appVer ) m_installDbHotfix = false;

			// An older database blocks the wizard only when exactly one package is selected.
			if( dbVer < appVer && selectPackages.SelectedPackages.Length == 1 )
			{
				MessageBox.Show(string.Format("This hotfix can only be applied on StarCommunity™ {0}.", TARGET_VERSION), "Unsupported Version", MessageBoxButtons.OK, MessageBoxIcon.Error);
				Wizard.NextEnabled = false;
			}
			else
				Wizard.NextEnabled = true;

			OverviewCollection ol = new OverviewCollection();
			ol.Add(new OverviewItem("Update Database", m_installDbHotfix));
			// Files are listed as updated whenever the wizard may proceed.
			ol.Add(new OverviewItem("Update Files", Wizard.NextEnabled));
			return ol;
		}

		public override void Execute(SqlTransaction transaction, IProgressForm progressForm)
		{
			Stream hotfixRes = this.GetType().Assembly.GetManifestResourceStream("Torletia.Install.StarCommunity.Hotfix2401.Resources.sc2401.zip");
			progressForm.SetProgress(0, "Unpacking StarCommunity™ 2.4.0.1 Hotfix...");
			ResourceHandler.DeflateSetupResource(hotfixRes, RESOURCE_NAME, progressForm);
			SelectSQLAndIISStep sqlAndIisStep = (SelectSQLAndIISStep)Wizard.GetStep("sqlserver");
			progressForm.SetProgress(0, "Copying files...");
			string IISPath = sqlAndIisStep.IISPath;
			string resPath = ResourceHandler.GetSetupResourcePath(RESOURCE_NAME);
			string dbPath = Path.Combine(resPath, @"DB\Hotfix StarCommunity 2.4.0.1.sql");
			string webPath = Path.Combine(resPath, @"Web");

			progressForm.SetProgress(25, null);
			// Files are copied before the script runs, and the transaction covers only the
			// database batch.
			ResourceHandler.CopyDirectoryContents(new DirectoryInfo(webPath), new DirectoryInfo(IISPath));

			progressForm.SetProgress(50, null);
			// This flag is set only in GetOverview, so that must run before Execute.
			if( m_installDbHotfix )
			{
				progressForm.SetProgress(50, "Updating Database...");
				using (StreamReader sr = new StreamReader(dbPath))
				{
					DatabaseHelper dbHelper = new DatabaseHelper();
					dbHelper.ExecuteNonQueryBatch(sr, transaction);
				}
				// Progress reaches 100 only when the script runs; otherwise it stays at 50.
				progressForm.SetProgress(100, null);
			}
		}
	}
}
