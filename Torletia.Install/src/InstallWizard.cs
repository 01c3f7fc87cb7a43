/*
 * Runs an installer wizard form. On LoadSteps it reads the settings and registers the fixed
 * opening steps. When Next is pressed on the package selection step, it builds the rest of the
 * step chain by reflection from each selected package's step rows, linking PreviousStep and
 * NextStep as it goes, and then adds the overview, closer, finished and failure steps. Unhandled
 * exceptions from the UI thread and from the app domain are logged and sent to the failure step.
 * Finishing deletes the "Setup Data" directory.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using log4net;
using log4net.Config;

using Torletia.Install.Wizard;
using Torletia.Install.Wizard.Steps;
using Torletia.Install.Wizard.SettingsData;

namespace Torletia.Install
{
	/// <summary>
	/// Main installer wizard form.
	/// </summary>
	public class InstallWizard : Torletia.Install.Wizard.BaseWizard
	{
		private System.ComponentModel.Container components = null;

		public InstallWizard()
		{
			InitializeComponent();

			// Both exception hooks call OnUnhandledException, so UI-thread and other-thread
			// exceptions are handled the same way.
			Application.ThreadException += new ThreadExceptionEventHandler(this.Application_ThreadException);
			AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(this.CurrentDomain_UnhandledException);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// wizardTop
			// 
			this.wizardTop.Name = "wizardTop";

			this.cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			// 
			// cancel
			// 
			this.cancel.Name = "cancel";
			// 
			// back
			// 
			this.back.Name = "back";
			// 
			// next
			// 
			this.next.Name = "next";
			// 
			// panelStep
			// 
			this.panelStep.BackColor = System.Drawing.SystemColors.Control;
			this.panelStep.DockPadding.All = 8;
			this.panelStep.Location = new System.Drawing.Point(0, 66);
			this.panelStep.Name = "panelStep";
			this.panelStep.Size = new System.Drawing.Size(488, 262);
			// 
			// InstallWizard
			// 
			this.AllowClose = Torletia.Install.Wizard.AllowClose.Disallow;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(488, 368);
			this.FirstStepName = "packages";
			this.MaximizeBox = false;
			this.Name = "InstallWizard";
			this.NextClicked += new EventHandler(this.InstallWizard_NextClicked);
			this.Text = "Torletia Install Wizard";
			this.LoadSteps += new EventHandler(this.InstallWizard_LoadSteps);
			this.FinishClicked += new EventHandler(this.InstallWizard_FinishClicked);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread()]
		static void Main()
		{
			// log4net is configured from the application config before the wizard is created, so
			// the static logger writes to the configured outputs.
			XmlConfigurator.Configure();
			Application.Run(new InstallWizard());
		}

		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		private void InstallWizard_LoadSteps(object sender, System.EventArgs e)
		{
			// Settings must be loaded first because SkipDefaultSteps and SkipLicenseStep decide
			// which fixed steps are added here and which one NextClicked links from.
			Settings.LoadSettings();
            
			this.AddStep("packages", new SelectPackagesStep());

			if (!Settings.SkipDefaultSteps)
			{
                this.AddStep("sqlserver", new SelectSQLAndIISStep());
			    if (!Settings.SkipLicenseStep)
			    {
			        this.AddStep("licensing", new LicenseStep());
			    }
			}

			//Make sure this window has focus so that typing does not send keypresses to another application.
			Focus();
		}
        
		private void InstallWizard_NextClicked(object sender, System.EventArgs e)
		{
			if (this.CurrentStep is SelectPackagesStep)
			{
				// Picks the last fixed step that LoadSteps actually added, using the same
				// branches. For example, SkipDefaultSteps false and SkipLicenseStep true gives
				// "sqlserver".
				string previousStep = Settings.SkipDefaultSteps ? "packages" : Settings.SkipLicenseStep ? "sqlserver" : "licensing";
				BaseStep prevStep = GetStep(previousStep);

				try
				{
					foreach (InstallerPackageRow package in ((SelectPackagesStep)this.CurrentStep).SelectedPackages)
					{
						// Only the first Steps row of each package is read.
						foreach (StepRow step in package.GetStepsRows()[0].GetStepRows())
						{
							log.InfoFormat("Initializing step '{0}, {1}'.", step.ClassName, step.AssemblyName);
							// GetType with true throws when the class is missing, and the cast
							// fails when the type is not a BaseStep. Either error lands in the
							// catch.
							BaseStep instance = (BaseStep)Activator.CreateInstance(Assembly.Load(step.AssemblyName).GetType(step.ClassName, true));
							instance.PreviousStep = previousStep;

							this.AddStep(step.Name, instance);
							// Links the preceding step forward to this one, then advances both
							// trackers. For example, with package steps A and B:
							// licensing→A→B→overview.
							prevStep.NextStep = step.Name;

							prevStep = instance;
							previousStep = step.Name;
						}
					}
					// If no package contributed steps, the last fixed step links straight to
					// overview.
					prevStep.NextStep = "overview";
                                    
					OverviewStep overviewStep = new OverviewStep();
					overviewStep.PreviousStep = previousStep;
					this.AddStep("overview", overviewStep);

					this.AddStep("closer", new CloserStep());
					this.AddStep("finished", new FinishedStep());
					this.AddStep("failure", new FailureStep());
				}
				catch (Exception ex)
				{
					log.Error("Step creation failed.", ex);
					MessageBox.Show(ex.Message, "Step Creation Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
					// The try block adds the failure step only after everything else succeeds, so
					// it is added here and the current step is pointed at it.
					this.AddStep("failure", new FailureStep());
					this.CurrentStep.NextStep = "failure";
				}
			}
		}

		private void InstallWizard_FinishClicked(object sender, EventArgs e)
		{
			// The path is relative, so it resolves against the working directory; deletion errors
			// are ignored so finishing is not blocked.
			if (Directory.Exists("Setup Data"))
			{
				try
				{
					Directory.Delete("Setup Data\\", true);
				}
				catch
				{
				}
			}
		}

		private void OnUnhandledException(Exception ex)
		{
			log.Error("An unhandled exception occured in the installer.", ex);
			MessageBox.Show("An unhandled exception occured in the installer, see the log for more details.", "Unhandled Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
			// Any exception from MoveTo is logged rather than rethrown, so the handler does not
			// raise a further unhandled exception.
			try
			{
				MoveTo("failure");
			}
			catch (Exception ex2)
			{
				log.Error("Could not move to failure step.", ex2);
			}
		}

		private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			OnUnhandledException((Exception)e.ExceptionObject);
		}

		private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			OnUnhandledException(e.Exception);
		}
	}
}
