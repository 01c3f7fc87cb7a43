/*
 * Lists what the install will do. On each forward arrival it rebuilds the wizard's Closers from
 * the packages step's selection and lists the enabled overview items of each closer.
 */
using System;
using System.Reflection;
using Torletia.Install.Wizard.Controls;
using Torletia.Install.Wizard.SettingsData;

namespace Torletia.Install.Wizard.Steps {
	public class OverviewStep : BaseInteriorStep {
		private BulletList bulletListOverview;

		#region Initialization
		private void InitializeComponent() {
			this.bulletListOverview = new Torletia.Install.Wizard.Controls.BulletList();
			this.SuspendLayout();
			// 
			// bulletListOverview
			// 
			this.bulletListOverview.Location = new System.Drawing.Point(43, 3);
			this.bulletListOverview.Name = "bulletListOverview";
			this.bulletListOverview.Size = new System.Drawing.Size(387, 200);
			this.bulletListOverview.Text = "Setup will perform the following actions:";
			// 
			// OverviewStep
			// 
			this.Controls.Add(this.bulletListOverview);
			this.Name = "OverviewStep";
			this.NextStep = "closer";
			this.StepDescription = "Review the actions setup will perform";
			this.StepTitle = "Overview";
			this.ShowStep += new Torletia.Install.Wizard.ShowStepEventHandler(this.OverviewStep_ShowStep);
			this.ResumeLayout(false);
		}
		#endregion

		public OverviewStep() {
			InitializeComponent();
		}

		/// <summary>
		/// Creates the closer of each selected package and lists the actions they will take. A
		/// closer's GetOverview may turn Next off.
		/// </summary>
		private void OverviewStep_ShowStep(object sender, ShowStepEventArgs e) {
			// Going Back to this step keeps the closers built last time.
			if (e.Direction != BaseWizard.StepDirection.Forward) {
				return;
			}
			Wizard.Closers.Clear();
			bulletListOverview.Items.Clear();
			foreach (InstallerPackageRow package in ((SelectPackagesStep)Wizard.GetStep("packages")).SelectedPackages) {
				// Loads the package's assembly by name and calls its constructor that takes the
				// wizard; GetType with true throws if the class is missing.
				CloserBase closer = (CloserBase)Activator.CreateInstance(Assembly.Load(package.AssemblyName).GetType(package.ClassName, true), new object[] { Wizard });
				Wizard.Closers.Add(closer);
				foreach (OverviewItem item in closer.GetOverview()) {
					if (item.Enabled) {
						bulletListOverview.Items.Add(item.Text);
					}
				}
			}
			bulletListOverview.Invalidate();
		}
	}
}
