/*
 * Shows License.txt from the program's base directory. Next stays on only while the accept box is
 * ticked, checked both when the step is shown and whenever the box changes.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Torletia.Install.Wizard.Steps {
	public class LicenseStep : BaseInteriorStep {
		private TextBox textBoxLicense;
		private CheckBox checkBoxAccept;

		#region Initialization
		private void InitializeComponent() {
			this.textBoxLicense = new System.Windows.Forms.TextBox();
			this.checkBoxAccept = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// textBoxLicense
			// 
			this.textBoxLicense.Location = new System.Drawing.Point(8, 3);
			this.textBoxLicense.Multiline = true;
			this.textBoxLicense.Name = "textBoxLicense";
			this.textBoxLicense.ReadOnly = true;
			this.textBoxLicense.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxLicense.Size = new System.Drawing.Size(456, 180);
			this.textBoxLicense.TabIndex = 1;
			// 
			// checkBoxAccept
			// 
			this.checkBoxAccept.Location = new System.Drawing.Point(8, 191);
			this.checkBoxAccept.Name = "checkBoxAccept";
			this.checkBoxAccept.Size = new System.Drawing.Size(456, 24);
			this.checkBoxAccept.TabIndex = 2;
			this.checkBoxAccept.Text = "I accept the terms of the license agreement";
			this.checkBoxAccept.CheckedChanged += new System.EventHandler(this.CheckBoxAccept_CheckedChanged);
			// 
			// LicenseStep
			// 
			this.Controls.Add(this.textBoxLicense);
			this.Controls.Add(this.checkBoxAccept);
			this.Name = "LicenseStep";
			this.PreviousStep = "sqlserver";
			this.StepDescription = "Read and accept the license agreement";
			this.StepTitle = "License agreement";
			this.ShowStep += new Torletia.Install.Wizard.ShowStepEventHandler(this.LicenseStep_ShowStep);
			this.ResumeLayout(false);
		}
		#endregion

		public LicenseStep() {
			InitializeComponent();
			textBoxLicense.Text = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "License.txt"));
		}

		// Next is on only while the license is accepted.
		private void LicenseStep_ShowStep(object sender, ShowStepEventArgs e) {
			Wizard.NextEnabled = checkBoxAccept.Checked;
		}

		private void CheckBoxAccept_CheckedChanged(object sender, EventArgs e) {
			Wizard.NextEnabled = checkBoxAccept.Checked;
		}
	}
}
