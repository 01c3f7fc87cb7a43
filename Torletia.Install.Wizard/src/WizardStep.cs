/*
 * Delegate and enums for step display, closing, page layout and install mode.
 */
using System.Windows.Forms;


namespace Torletia.Install.Wizard
{
		public delegate void ShowStepEventHandler(object sender, ShowStepEventArgs e);

		public enum AllowClose 
		{
			Ask = 0, //(default)
			AlwaysAllow,
			Disallow,
		}

		/// <summary>
		/// InteriorPage is zero, this type's default value.
		/// </summary>
		public enum PageLayout 
		{
			InteriorPage = 0,
			ExteriorPage,
			None,
		}

		public enum InstallationAction 
		{
			Install=0, //(default)
			Upgrade,
		}
}
