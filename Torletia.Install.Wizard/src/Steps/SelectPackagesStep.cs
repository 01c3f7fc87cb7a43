/*
 * A wizard step that lists every installer package row from Settings.Packages in a checked list,
 * all checked at first. Unchecking a package marked Required is undone and reported with an error.
 * The step will not advance while nothing is checked. SelectedPackages turns the checked names
 * back into their rows by looking each one up by name.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Torletia.Install.Wizard.Steps {
	public class SelectPackagesStep : BaseInteriorStep {
        private CheckedListBox checkedListBoxPackages;

		#region Initialization
		private void InitializeComponent() {
            this.checkedListBoxPackages = new System.Windows.Forms.CheckedListBox();
            this.SuspendLayout();
            // 
            // Description
            // 
            this.Description.Text = "Select the packages to install";
            // 
            // checkedListBoxPackages
            // 
            this.checkedListBoxPackages.CheckOnClick = true;
            this.checkedListBoxPackages.Location = new System.Drawing.Point(43, 3);
            this.checkedListBoxPackages.Name = "checkedListBoxPackages";
            this.checkedListBoxPackages.Size = new System.Drawing.Size(387, 229);
            this.checkedListBoxPackages.TabIndex = 1;
            this.checkedListBoxPackages.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.CheckedListBoxPackages_ItemCheck);
            // 
            // SelectPackagesStep
            // 
            this.Controls.Add(this.checkedListBoxPackages);
            this.Name = "SelectPackagesStep";
            this.NextStep = "sqlserver";
            this.StepDescription = "Select the packages to install";
            this.StepTitle = "Installation packages";
            this.ValidateStep += new System.ComponentModel.CancelEventHandler(this.SelectPackagesStep_ValidateStep);
            this.Controls.SetChildIndex(this.checkedListBoxPackages, 0);
            this.Controls.SetChildIndex(this.Description, 0);
            this.ResumeLayout(false);

		}
		#endregion

		public SelectPackagesStep() {
			InitializeComponent();
            // BeginUpdate and EndUpdate stop the list from redrawing after each added package.
            checkedListBoxPackages.BeginUpdate();
            foreach (SettingsData.InstallerPackageRow ipr in Settings.Packages.InstallerPackage.Rows) {
                checkedListBoxPackages.Items.Add(ipr.Name, true);
            }
            checkedListBoxPackages.EndUpdate();
		}

        public SettingsData.InstallerPackageRow[] SelectedPackages {
            get {
                SettingsData.InstallerPackageRow[] packages = new SettingsData.InstallerPackageRow[checkedListBoxPackages.CheckedItems.Count];
                for (int x = 0; x < checkedListBoxPackages.CheckedItems.Count; x++) {
                    string pkgName = (string)checkedListBoxPackages.CheckedItems[x];
                    // The name is put inside single quotes in a DataTable.Select filter, with any
                    // quote doubled, so Bob's Tools becomes 'Bob''s Tools'. Only the first
                    // matching row is kept.
                    packages[x] = (SettingsData.InstallerPackageRow)Settings.Packages.InstallerPackage.Select("Name = '" + pkgName.Replace("'", "''") + "'")[0];
                }

                return packages;
            }
        }

        private void CheckedListBoxPackages_ItemCheck(object sender, ItemCheckEventArgs e) {
            string pkgName = (string)checkedListBoxPackages.Items[e.Index];
            SettingsData.InstallerPackageRow pkg = (SettingsData.InstallerPackageRow)Settings.Packages.InstallerPackage.Select("Name = '" + pkgName.Replace("'", "''") + "'")[0];
            // ItemCheck fires before the state changes, so setting NewValue back to Checked
            // cancels the uncheck.
            if (e.NewValue == CheckState.Unchecked && pkg.Required) {
                e.NewValue = CheckState.Checked;
                MessageBox.Show("This package is required by setup.", "Required Package", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void SelectPackagesStep_ValidateStep(object sender, System.ComponentModel.CancelEventArgs e) {
            if (checkedListBoxPackages.CheckedItems.Count == 0) {
                MessageBox.Show("You must select at least one package to install.", "No Packages Selected", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Cancelling the ValidateStep event keeps the wizard on this step.
                e.Cancel = true;
            }
        }
	}
}
