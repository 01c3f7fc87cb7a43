using System.DirectoryServices;

namespace Torletia.Install.Wizard.Controls {
	public class IISWebListItem {
		private DirectoryEntry m_entry;

		public IISWebListItem(DirectoryEntry iisWeb) {
			this.m_entry = iisWeb;
		}

		public DirectoryEntry Entry {
			get {
				return this.m_entry;
			}
		}

		// Contains the text that will be displayed on the drop-down
		public override string ToString() {
			return Entry.Properties["ServerComment"].Value.ToString();
		}
	}
}
