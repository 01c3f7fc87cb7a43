/*
 * Success page; it sets no NextStep of its own, so Next reads Finish.
 */
namespace Torletia.Install.Wizard.Steps {
	public class FinishedStep : BaseInteriorStep {
		#region Initialization
		private void InitializeComponent() {
			this.SuspendLayout();
			// 
			// FinishedStep
			// 
			this.Name = "FinishedStep";
			this.StepDescription = "Setup has completed. Click Finish to close the wizard.";
			this.StepTitle = "Setup completed";
			this.ResumeLayout(false);
		}
		#endregion

		public FinishedStep() {
			InitializeComponent();
		}
	}
}
