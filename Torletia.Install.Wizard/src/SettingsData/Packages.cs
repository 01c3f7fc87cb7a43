/*
 * Builds the schema of the packages XML in code: three tables, InstallerPackage, Steps and Step,
 * with Steps nested in InstallerPackage and Step in Steps, so ReadXml fills them from the nested
 * elements.
 */
using System.Data;

namespace Torletia.Install.Wizard.SettingsData
{
	/// <summary>
	/// The packages of Settings.xml: each InstallerPackage holds one Steps element of Step rows.
	/// </summary>
	public class Packages : DataSet
	{
		private PackagesTable<InstallerPackageRow> m_installerPackage;

		public Packages()
		{
			this.DataSetName = "Packages";
			m_installerPackage = new PackagesTable<InstallerPackageRow>("InstallerPackage", "Name", "Required", "ClassName", "AssemblyName");
			// The other columns stay strings; Required is read as a boolean.
			m_installerPackage.Columns["Required"].DataType = typeof(bool);
			PackagesTable<StepsRow> steps = new PackagesTable<StepsRow>("Steps");
			PackagesTable<StepRow> step = new PackagesTable<StepRow>("Step", "Name", "ClassName", "AssemblyName");
			this.Tables.Add(m_installerPackage);
			this.Tables.Add(steps);
			this.Tables.Add(step);
			Nest(m_installerPackage, steps);
			Nest(steps, step);
		}

		public PackagesTable<InstallerPackageRow> InstallerPackage
		{
			get { return m_installerPackage; }
		}

		/// <summary>
		/// Nests child's elements in parent's through a hidden key column.
		/// </summary>
		private void Nest(DataTable parent, DataTable child)
		{
			string key = parent.TableName + "_Id";
			// The parent's key numbers itself. Like the child's key it is Hidden, so it never
			// appears in the XML, and ReadXml links rows through it.
			DataColumn parentKey = parent.Columns.Add(key, typeof(int));
			parentKey.AutoIncrement = true;
			parentKey.ColumnMapping = MappingType.Hidden;
			DataColumn childKey = child.Columns.Add(key, typeof(int));
			childKey.ColumnMapping = MappingType.Hidden;
			// Named as in InstallerPackage_Steps; Nested = true makes ReadXml and WriteXml treat
			// the child elements as nested in the parent's.
			this.Relations.Add(parent.TableName + "_" + child.TableName, parentKey, childKey).Nested = true;
		}
	}
}
