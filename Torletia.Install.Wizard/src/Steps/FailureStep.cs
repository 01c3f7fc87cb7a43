/*
 * Page shown on failure; it sets no NextStep of its own, so Next reads Finish.
 */
namespace Torletia.Install.Wizard.Steps {
	public class FailureStep : BaseInteriorStep {
		#region Initialization
		private void InitializeComponent() {
			this.SuspendLayout();
			// 
			// FailureStep
			// 
			this.Name = "FailureStep";
			this.StepDescription = "Setup failed. See the log file, Torletia.Install.log, for details.";
			this.StepTitle = "Setup failed";
			this.ResumeLayout(false);
		}
		#endregion

		public FailureStep() {
			InitializeComponent();
		}
	}
}
