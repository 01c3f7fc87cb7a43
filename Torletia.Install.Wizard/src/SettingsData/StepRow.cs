using System.Data;

namespace Torletia.Install.Wizard.SettingsData
{
	/// <summary>
	/// A wizard step that a package adds: its name and the class that implements it.
	/// </summary>
	public class StepRow : DataRow
	{
		internal StepRow(DataRowBuilder builder) : base(builder)
		{
		}

		public string Name
		{
			get { return (string)this["Name"]; }
		}

		public string ClassName
		{
			get { return (string)this["ClassName"]; }
		}

		public string AssemblyName
		{
			get { return (string)this["AssemblyName"]; }
		}
	}
}
