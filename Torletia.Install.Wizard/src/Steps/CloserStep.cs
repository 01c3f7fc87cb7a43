/*
 * Runs the install when shown. It turns Next off, routes log4net output into the step's text box,
 * and starts a background thread that runs each closer in the wizard's Closers against one SQL
 * transaction. Closers report progress through SetProgress, which hands the update to the UI
 * thread. When the thread ends, it moves the wizard on the UI thread to finished after a commit,
 * or to failure after any exception.
 */
using System;
using System.Data.SqlClient;
using System.Threading;
using System.Windows.Forms;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using Torletia.Install.Wizard.Controls;
using Torletia.Install.Wizard.Data;
using Torletia.Install.Wizard.Logging;

namespace Torletia.Install.Wizard.Steps {
	public class CloserStep : BaseInteriorStep, IProgressForm {
		private static readonly ILog log = LogManager.GetLogger(typeof(CloserStep));
		private ProgressBar progressBarInstall;
		private Label labelProgress;
		private TextBox textBoxLog;

		private delegate void SetProgressHandler(int progress, string description);
		private delegate void MoveToHandler(string name);

		#region Initialization
		private void InitializeComponent() {
			this.progressBarInstall = new System.Windows.Forms.ProgressBar();
			this.labelProgress = new System.Windows.Forms.Label();
			this.textBoxLog = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// Description
			// 
			this.Description.Text = "Please wait while the packages are installed.";
			// 
			// labelProgress
			// 
			this.labelProgress.Location = new System.Drawing.Point(8, 3);
			this.labelProgress.Name = "labelProgress";
			this.labelProgress.Size = new System.Drawing.Size(456, 20);
			// 
			// progressBarInstall
			// 
			this.progressBarInstall.Location = new System.Drawing.Point(8, 25);
			this.progressBarInstall.Name = "progressBarInstall";
			this.progressBarInstall.Size = new System.Drawing.Size(456, 20);
			// 
			// textBoxLog
			// 
			this.textBoxLog.Location = new System.Drawing.Point(8, 53);
			this.textBoxLog.Multiline = true;
			this.textBoxLog.Name = "textBoxLog";
			this.textBoxLog.ReadOnly = true;
			this.textBoxLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBoxLog.Size = new System.Drawing.Size(456, 164);
			this.textBoxLog.WordWrap = false;
			// 
			// CloserStep
			// 
			this.Controls.Add(this.labelProgress);
			this.Controls.Add(this.progressBarInstall);
			this.Controls.Add(this.textBoxLog);
			this.Name = "CloserStep";
			this.NextStep = "finished";
			this.StepDescription = "The selected packages are being installed";
			this.StepTitle = "Installing";
			this.ShowStep += new Torletia.Install.Wizard.ShowStepEventHandler(this.CloserStep_ShowStep);
			this.ResumeLayout(false);
		}
		#endregion

		public CloserStep() {
			InitializeComponent();
		}

		public void SetProgress(int progress, string description) {
			if (InvokeRequired) {
				// Closers call this from the worker thread. Invoke waits for the UI thread to run
				// it there, since controls may only be touched on their own thread.
				Invoke(new SetProgressHandler(SetProgress), new object[] { progress, description });
				return;
			}
			progressBarInstall.Value = progress;
			if (description != null) {
				labelProgress.Text = description;
			}
		}

		private void CloserStep_ShowStep(object sender, ShowStepEventArgs e) {
			Wizard.NextEnabled = false;
			TextWriterAppender appender = new TextWriterAppender();
			appender.Layout = new PatternLayout("%message%newline");
			appender.Writer = new TextBoxWriter(textBoxLog);
			appender.ActivateOptions();
			// Adds the appender to log4net's root, so messages from every logger, this step's
			// included, show in the text box.
			BasicConfigurator.Configure(appender);
			Thread worker = new Thread(new ThreadStart(this.Install));
			worker.IsBackground = true;
			worker.Start();
		}

		/// <summary>
		/// Runs every closer inside one transaction, then moves to "finished", or to "failure" once
		/// the transaction is rolled back.
		/// </summary>
		private void Install() {
			string result = "finished";
			SqlConnection connection = new SqlConnection(DatabaseHelper.ConnectionString);
			SqlTransaction transaction = null;
			try {
				connection.Open();
				transaction = connection.BeginTransaction();
				string iisPath = ((SelectSQLAndIISStep)Wizard.GetStep("sqlserver")).IISPath;
				// The first closer that throws skips the rest, and the whole transaction is rolled
				// back.
				foreach (CloserBase closer in Wizard.Closers) {
					closer.Execute(transaction, this);
					closer.UpdateInstalledVersionIdentifier(iisPath);
				}
				transaction.Commit();
				log.Info("Setup completed.");
			} catch (Exception ex) {
				if (transaction != null) {
					transaction.Rollback();
				}
				log.Error("Setup failed.", ex);
				result = "failure";
			} finally {
				connection.Close();
			}
			Invoke(new MoveToHandler(Wizard.MoveTo), new object[] { result });
		}
	}
}
