using System.ComponentModel;
using System.Windows.Forms;

namespace Torletia.Install.Wizard.Steps
{
	/// <summary>
	/// A page of the wizard. NextStep and PreviousStep name the steps that Next and Back move to;
	/// a step with no NextStep finishes the wizard.
	/// </summary>
	public class BaseStep : UserControl
	{
		private string m_nextStep;
		private string m_previousStep;
		private BaseWizard m_wizard;

		public event ShowStepEventHandler ShowStep;
		public event CancelEventHandler ValidateStep;

		public string NextStep
		{
			get { return m_nextStep; }
			set { m_nextStep = value; }
		}

		public string PreviousStep
		{
			get { return m_previousStep; }
			set { m_previousStep = value; }
		}

		public BaseWizard Wizard
		{
			get { return m_wizard; }
			internal set { m_wizard = value; }
		}

		internal void OnShowStep(ShowStepEventArgs e)
		{
			if (ShowStep != null)
				ShowStep(this, e);
		}

		internal void OnValidateStep(CancelEventArgs e)
		{
			if (ValidateStep != null)
				ValidateStep(this, e);
		}
	}
}
