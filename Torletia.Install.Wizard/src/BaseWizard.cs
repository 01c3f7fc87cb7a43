/*
 * Hosts the installer's pages in one dialog. Steps are registered by name. The LoadSteps handlers
 * run on load, and then FirstStepName is shown. Back and Next move by the names each step keeps in
 * PreviousStep and NextStep. Showing a step swaps it into the middle panel, copies an interior
 * step's title and description to the top panel, sets the buttons and raises the step's ShowStep.
 * Next first raises ValidateStep, which can stop the move; on a step with no NextStep it raises
 * FinishClicked and closes. Any other close is held to AllowClose unless Cancel or Finish has
 * already confirmed it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Torletia.Install.Wizard.Controls;
using Torletia.Install.Wizard.Steps;

namespace Torletia.Install.Wizard
{
	/// <summary>
	/// Wizard form: shows one registered step at a time, with Back, Next (Finish on a step with no
	/// NextStep) and Cancel.
	/// </summary>
	public class BaseWizard : Form
	{
		public enum StepDirection
		{
			Forward,
			Backward,
		}

		protected Panel wizardTop;
		protected Panel panelStep;
		protected Button back;
		protected Button next;
		protected Button cancel;
		private Label labelTitle;
		private Label labelDescription;
		private EtchedLine etchedLineTop;
		private EtchedLine etchedLineBottom;

		/// <summary>
		/// Steps by name; MoveTo throws KeyNotFoundException for a name that was never added.
		/// </summary>
		private Dictionary<string, BaseStep> m_steps = new Dictionary<string, BaseStep>();
		private CloserCollection m_closers = new CloserCollection();
		private BaseStep m_currentStep;
		private AllowClose m_allowClose;
		private string m_firstStepName;
		/// <summary>
		/// Set just before Close by Finish and by a confirmed Cancel, so OnClosing doesn't apply
		/// AllowClose a second time.
		/// </summary>
		private bool m_closeConfirmed;

		public event EventHandler LoadSteps;
		public event EventHandler NextClicked;
		public event EventHandler FinishClicked;

		public BaseWizard()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.wizardTop = new System.Windows.Forms.Panel();
			this.labelTitle = new System.Windows.Forms.Label();
			this.labelDescription = new System.Windows.Forms.Label();
			this.etchedLineTop = new Torletia.Install.Wizard.Controls.EtchedLine();
			this.panelStep = new System.Windows.Forms.Panel();
			this.etchedLineBottom = new Torletia.Install.Wizard.Controls.EtchedLine();
			this.back = new System.Windows.Forms.Button();
			this.next = new System.Windows.Forms.Button();
			this.cancel = new System.Windows.Forms.Button();
			this.wizardTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// wizardTop
			// 
			this.wizardTop.BackColor = System.Drawing.SystemColors.Window;
			this.wizardTop.Controls.Add(this.labelDescription);
			this.wizardTop.Controls.Add(this.labelTitle);
			this.wizardTop.Location = new System.Drawing.Point(0, 0);
			this.wizardTop.Size = new System.Drawing.Size(488, 64);
			this.wizardTop.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			// 
			// labelTitle
			// 
			this.labelTitle.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold);
			this.labelTitle.Location = new System.Drawing.Point(16, 10);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(456, 18);
			// 
			// labelDescription
			// 
			this.labelDescription.Location = new System.Drawing.Point(32, 30);
			this.labelDescription.Name = "labelDescription";
			this.labelDescription.Size = new System.Drawing.Size(440, 30);
			// 
			// etchedLineTop
			// 
			this.etchedLineTop.Location = new System.Drawing.Point(0, 64);
			this.etchedLineTop.Width = 488;
			// 
			// panelStep
			// 
			this.panelStep.Location = new System.Drawing.Point(0, 66);
			this.panelStep.Size = new System.Drawing.Size(488, 262);
			// 
			// etchedLineBottom
			// 
			this.etchedLineBottom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.etchedLineBottom.Location = new System.Drawing.Point(0, 328);
			this.etchedLineBottom.Width = 488;
			// 
			// back
			// 
			this.back.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.back.Location = new System.Drawing.Point(232, 337);
			this.back.Size = new System.Drawing.Size(75, 23);
			this.back.TabIndex = 1;
			this.back.Text = "< &Back";
			this.back.Click += new System.EventHandler(this.back_Click);
			// 
			// next
			// 
			this.next.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.next.Location = new System.Drawing.Point(312, 337);
			this.next.Size = new System.Drawing.Size(75, 23);
			this.next.TabIndex = 2;
			this.next.Text = "&Next >";
			this.next.Click += new System.EventHandler(this.next_Click);
			// 
			// cancel
			// 
			this.cancel.Location = new System.Drawing.Point(400, 337);
			this.cancel.Size = new System.Drawing.Size(75, 23);
			this.cancel.TabIndex = 3;
			this.cancel.Text = "Cancel";
			this.cancel.Click += new System.EventHandler(this.cancel_Click);
			// 
			// BaseWizard
			// 
			this.ClientSize = new System.Drawing.Size(488, 368);
			this.Controls.Add(this.wizardTop);
			this.Controls.Add(this.etchedLineTop);
			this.Controls.Add(this.panelStep);
			this.Controls.Add(this.etchedLineBottom);
			this.Controls.Add(this.back);
			this.Controls.Add(this.next);
			this.Controls.Add(this.cancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.wizardTop.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		public AllowClose AllowClose
		{
			get { return m_allowClose; }
			set { m_allowClose = value; }
		}

		public string FirstStepName
		{
			get { return m_firstStepName; }
			set { m_firstStepName = value; }
		}

		public BaseStep CurrentStep
		{
			get { return m_currentStep; }
		}

		public bool NextEnabled
		{
			get { return next.Enabled; }
			set { next.Enabled = value; }
		}

		/// <summary>
		/// The closers of the selected packages, filled by the overview step.
		/// </summary>
		public CloserCollection Closers
		{
			get { return m_closers; }
		}

		/// <summary>
		/// Registers a step; a later step of the same name replaces the earlier one.
		/// </summary>
		public void AddStep(string name, BaseStep step)
		{
			step.Wizard = this;
			m_steps[name] = step;
		}

		public BaseStep GetStep(string name)
		{
			BaseStep step;
			m_steps.TryGetValue(name, out step);
			return step;
		}

		public void MoveTo(string name)
		{
			MoveTo(name, StepDirection.Forward);
		}

		private void MoveTo(string name, StepDirection direction)
		{
			BaseStep step = m_steps[name];
			m_currentStep = step;

			panelStep.Controls.Clear();
			step.Dock = DockStyle.Fill;
			panelStep.Controls.Add(step);

			BaseInteriorStep interiorStep = step as BaseInteriorStep;
			labelTitle.Text = interiorStep != null ? interiorStep.StepTitle : "";
			labelDescription.Text = interiorStep != null ? interiorStep.StepDescription : "";

			back.Enabled = step.PreviousStep != null;
			next.Text = step.NextStep != null ? "&Next >" : "&Finish";
			// Every move turns Next back on. The step's ShowStep handler, raised last, can turn it
			// off again, as the license and install steps do.
			NextEnabled = true;
			step.OnShowStep(new ShowStepEventArgs(direction));
		}

		protected override void OnLoad(EventArgs e)
		{
			if (LoadSteps != null)
				LoadSteps(this, EventArgs.Empty);
			// LoadSteps runs first so its handlers can add the steps and set FirstStepName before
			// the first move.
			MoveTo(m_firstStepName);
			base.OnLoad(e);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			if (!m_closeConfirmed)
			{
				// Without confirmation, Disallow blocks the close, Ask asks the user, and any
				// other value lets it through.
				if (m_allowClose == AllowClose.Disallow)
					e.Cancel = true;
				else if (m_allowClose == AllowClose.Ask)
					e.Cancel = !ConfirmCancel();
			}
			base.OnClosing(e);
		}

		private bool ConfirmCancel()
		{
			return MessageBox.Show("Are you sure you want to cancel setup?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
		}

		private void back_Click(object sender, EventArgs e)
		{
			MoveTo(m_currentStep.PreviousStep, StepDirection.Backward);
		}

		private void next_Click(object sender, EventArgs e)
		{
			CancelEventArgs validate = new CancelEventArgs();
			m_currentStep.OnValidateStep(validate);
			if (validate.Cancel)
				return;

			if (m_currentStep.NextStep == null)
			{
				if (FinishClicked != null)
					FinishClicked(this, EventArgs.Empty);
				m_closeConfirmed = true;
				Close();
				return;
			}

			if (NextClicked != null)
				NextClicked(this, EventArgs.Empty);
			// Read after NextClicked, whose handlers may change it.
			MoveTo(m_currentStep.NextStep, StepDirection.Forward);
		}

		private void cancel_Click(object sender, EventArgs e)
		{
			if (ConfirmCancel())
			{
				m_closeConfirmed = true;
				Close();
			}
		}
	}
}
