/*
 * Gives typed read access to one InstallerPackage row of Packages. Each getter casts the column's
 * value, so a DBNull from a missing element throws InvalidCastException.
 */
using System.Data;

namespace Torletia.Install.Wizard.SettingsData
{
	/// <summary>
	/// An installer package; ClassName and AssemblyName name the package's closer.
	/// </summary>
	public class InstallerPackageRow : DataRow
	{
		internal InstallerPackageRow(DataRowBuilder builder) : base(builder)
		{
		}

		public string Name
		{
			get { return (string)this["Name"]; }
		}

		public bool Required
		{
			get { return (bool)this["Required"]; }
		}

		public string ClassName
		{
			get { return (string)this["ClassName"]; }
		}

		public string AssemblyName
		{
			get { return (string)this["AssemblyName"]; }
		}

		public StepsRow[] GetStepsRows()
		{
			// ChildRelations[0] is the InstallerPackage_Steps relation, the only one Packages adds
			// to this table.
			return (StepsRow[])GetChildRows(this.Table.ChildRelations[0]);
		}
	}
}
