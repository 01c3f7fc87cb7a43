/*
 * Collects the SQL Server connection and the IIS web site. On first show it fills the site list
 * from the metabase's IIsWebServer entries. On Next it refuses to move without a site or unless a
 * connection using SQL Server authentication opens, and only then stores the connection string for
 * DatabaseHelper. IISPath, read later by the install step, gives the Path of the selected site's
 * first IIsWebVirtualDir child.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.DirectoryServices;
using System.Windows.Forms;
using Torletia.Install.Wizard.Controls;
using Torletia.Install.Wizard.Data;

namespace Torletia.Install.Wizard.Steps {
	public class SelectSQLAndIISStep : BaseInteriorStep {
		private Label labelServer;
		private TextBox textBoxServer;
		private Label labelDatabase;
		private TextBox textBoxDatabase;
		private Label labelUserName;
		private TextBox textBoxUserName;
		private Label labelPassword;
		private TextBox textBoxPassword;
		private Label labelWebSite;
		private ComboBox comboBoxWebSites;

		#region Initialization
		private void InitializeComponent() {
			this.labelServer = new System.Windows.Forms.Label();
			this.textBoxServer = new System.Windows.Forms.TextBox();
			this.labelDatabase = new System.Windows.Forms.Label();
			this.textBoxDatabase = new System.Windows.Forms.TextBox();
			this.labelUserName = new System.Windows.Forms.Label();
			this.textBoxUserName = new System.Windows.Forms.TextBox();
			this.labelPassword = new System.Windows.Forms.Label();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.labelWebSite = new System.Windows.Forms.Label();
			this.comboBoxWebSites = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// labelServer
			// 
			this.labelServer.Location = new System.Drawing.Point(43, 13);
			this.labelServer.Size = new System.Drawing.Size(120, 20);
			this.labelServer.Text = "SQL Server:";
			// 
			// textBoxServer
			// 
			this.textBoxServer.Location = new System.Drawing.Point(170, 11);
			this.textBoxServer.Name = "textBoxServer";
			this.textBoxServer.Size = new System.Drawing.Size(260, 20);
			this.textBoxServer.TabIndex = 1;
			// 
			// labelDatabase
			// 
			this.labelDatabase.Location = new System.Drawing.Point(43, 43);
			this.labelDatabase.Size = new System.Drawing.Size(120, 20);
			this.labelDatabase.Text = "Database:";
			// 
			// textBoxDatabase
			// 
			this.textBoxDatabase.Location = new System.Drawing.Point(170, 41);
			this.textBoxDatabase.Name = "textBoxDatabase";
			this.textBoxDatabase.Size = new System.Drawing.Size(260, 20);
			this.textBoxDatabase.TabIndex = 2;
			// 
			// labelUserName
			// 
			this.labelUserName.Location = new System.Drawing.Point(43, 73);
			this.labelUserName.Size = new System.Drawing.Size(120, 20);
			this.labelUserName.Text = "User name:";
			// 
			// textBoxUserName
			// 
			this.textBoxUserName.Location = new System.Drawing.Point(170, 71);
			this.textBoxUserName.Name = "textBoxUserName";
			this.textBoxUserName.Size = new System.Drawing.Size(260, 20);
			this.textBoxUserName.TabIndex = 3;
			// 
			// labelPassword
			// 
			this.labelPassword.Location = new System.Drawing.Point(43, 103);
			this.labelPassword.Size = new System.Drawing.Size(120, 20);
			this.labelPassword.Text = "Password:";
			// 
			// textBoxPassword
			// 
			this.textBoxPassword.Location = new System.Drawing.Point(170, 101);
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.PasswordChar = '*';
			this.textBoxPassword.Size = new System.Drawing.Size(260, 20);
			this.textBoxPassword.TabIndex = 4;
			// 
			// labelWebSite
			// 
			this.labelWebSite.Location = new System.Drawing.Point(43, 143);
			this.labelWebSite.Size = new System.Drawing.Size(120, 20);
			this.labelWebSite.Text = "Web site:";
			// 
			// comboBoxWebSites
			// 
			this.comboBoxWebSites.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxWebSites.Location = new System.Drawing.Point(170, 141);
			this.comboBoxWebSites.Name = "comboBoxWebSites";
			this.comboBoxWebSites.Size = new System.Drawing.Size(260, 21);
			this.comboBoxWebSites.TabIndex = 5;
			// 
			// SelectSQLAndIISStep
			// 
			this.Controls.Add(this.labelServer);
			this.Controls.Add(this.textBoxServer);
			this.Controls.Add(this.labelDatabase);
			this.Controls.Add(this.textBoxDatabase);
			this.Controls.Add(this.labelUserName);
			this.Controls.Add(this.textBoxUserName);
			this.Controls.Add(this.labelPassword);
			this.Controls.Add(this.textBoxPassword);
			this.Controls.Add(this.labelWebSite);
			this.Controls.Add(this.comboBoxWebSites);
			this.Name = "SelectSQLAndIISStep";
			this.NextStep = "licensing";
			this.PreviousStep = "packages";
			this.StepDescription = "Select the database server and the IIS web site";
			this.StepTitle = "SQL Server and IIS";
			this.ShowStep += new Torletia.Install.Wizard.ShowStepEventHandler(this.SelectSQLAndIISStep_ShowStep);
			this.ValidateStep += new System.ComponentModel.CancelEventHandler(this.SelectSQLAndIISStep_ValidateStep);
			this.ResumeLayout(false);
		}
		#endregion

		public SelectSQLAndIISStep() {
			InitializeComponent();
		}

		/// <summary>
		/// The root folder of the selected web site.
		/// </summary>
		public string IISPath {
			// Null when the site has no IIsWebVirtualDir child.
			get {
				// Children.Find("ROOT") can't be answered over LDAP, so the children are walked.
				foreach (DirectoryEntry child in ((IISWebListItem)comboBoxWebSites.SelectedItem).Entry.Children) {
					if (child.SchemaClassName == "IIsWebVirtualDir") {
						return (string)child.Properties["Path"].Value;
					}
				}
				return null;
			}
		}

		private void SelectSQLAndIISStep_ShowStep(object sender, ShowStepEventArgs e) {
			// The web sites are read the first time the step is shown.
			if (comboBoxWebSites.Items.Count == 0) {
				foreach (DirectoryEntry site in new DirectoryEntry(Settings.MetabasePath).Children) {
					if (site.SchemaClassName == "IIsWebServer") {
						comboBoxWebSites.Items.Add(new IISWebListItem(site));
					}
				}
				// An empty metabase leaves nothing selected, which validation then rejects.
				if (comboBoxWebSites.Items.Count > 0) {
					comboBoxWebSites.SelectedIndex = 0;
				}
			}
		}

		private void SelectSQLAndIISStep_ValidateStep(object sender, CancelEventArgs e) {
			if (comboBoxWebSites.SelectedItem == null) {
				MessageBox.Show("You must select a web site.", "No Web Site Selected", MessageBoxButtons.OK, MessageBoxIcon.Error);
				e.Cancel = true;
				return;
			}

			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
			builder.DataSource = textBoxServer.Text;
			builder.InitialCatalog = textBoxDatabase.Text;
			// Setting UserID and Password makes this SQL Server authentication rather than Windows
			// authentication.
			builder.UserID = textBoxUserName.Text;
			builder.Password = textBoxPassword.Text;
			SqlConnection connection = new SqlConnection(builder.ConnectionString);
			try {
				connection.Open();
				// Stored only after Open succeeds, so DatabaseHelper and the install step get a
				// connection string that has already opened once.
				DatabaseHelper.ConnectionString = builder.ConnectionString;
			} catch (Exception ex) {
				MessageBox.Show(ex.Message, "Connection Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
				e.Cancel = true;
			} finally {
				connection.Close();
			}
		}
	}
}
