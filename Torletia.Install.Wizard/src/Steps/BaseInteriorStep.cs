using System.Windows.Forms;

namespace Torletia.Install.Wizard.Steps
{
	/// <summary>
	/// A step whose StepTitle and StepDescription the wizard shows in its top panel. Description, in
	/// front of the step's controls, is docked under them.
	/// </summary>
	public class BaseInteriorStep : BaseStep
	{
		protected Label Description;
		private string m_stepTitle;
		private string m_stepDescription;

		public BaseInteriorStep()
		{
			InitializeComponent();
		}

		#region Initialization
		private void InitializeComponent()
		{
			this.Description = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// Description
			// 
			this.Description.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.Description.Name = "Description";
			this.Description.Size = new System.Drawing.Size(472, 14);
			// 
			// BaseInteriorStep
			// 
			this.Controls.Add(this.Description);
			this.Name = "BaseInteriorStep";
			this.Size = new System.Drawing.Size(472, 246);
			this.ResumeLayout(false);
		}
		#endregion

		public string StepTitle
		{
			get { return m_stepTitle; }
			set { m_stepTitle = value; }
		}

		public string StepDescription
		{
			get { return m_stepDescription; }
			set { m_stepDescription = value; }
		}
	}
}
