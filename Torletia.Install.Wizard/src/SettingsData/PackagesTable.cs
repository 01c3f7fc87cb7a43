using System;
using System.Data;
using System.Reflection;

namespace Torletia.Install.Wizard.SettingsData
{
	/// <summary>
	/// A table of the Packages data set whose rows are of type TRow.
	/// </summary>
	public class PackagesTable<TRow> : DataTable where TRow : DataRow
	{
		internal PackagesTable(string tableName, params string[] columnNames) : base(tableName)
		{
			foreach (string columnName in columnNames)
				this.Columns.Add(columnName, typeof(string));
		}

		protected override Type GetRowType()
		{
			return typeof(TRow);
		}

		protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
		{
			return (DataRow)Activator.CreateInstance(typeof(TRow), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { builder }, null);
		}
	}
}
