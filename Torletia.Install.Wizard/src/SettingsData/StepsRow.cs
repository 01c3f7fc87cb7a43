using System.Data;

namespace Torletia.Install.Wizard.SettingsData
{
	/// <summary>
	/// The Steps element of a package.
	/// </summary>
	public class StepsRow : DataRow
	{
		internal StepsRow(DataRowBuilder builder) : base(builder)
		{
		}

		public StepRow[] GetStepRows()
		{
			return (StepRow[])GetChildRows(this.Table.ChildRelations[0]);
		}
	}
}
