/*
 * Sends TextWriter output to a TextBox or RichTextBox. Text written before the box has a window
 * handle is held in a StringBuilder and flushed when HandleCreated fires. Once the handle exists,
 * each write is passed to the box's thread through Invoke.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Torletia.Install.Wizard.Logging {
	public class TextBoxWriter : TextWriter {
		TextBoxBase textBox;
		StringBuilder sb;
		private delegate void AppendTextHandler(string s);

		public TextBoxWriter(TextBox textBox) {
			this.textBox = textBox;
			textBox.HandleCreated += new EventHandler(OnHandleCreated);
		}

		public TextBoxWriter(RichTextBox textBox) {
			this.textBox = textBox;
			textBox.HandleCreated += new EventHandler(OnHandleCreated);
		}

		public void Clear() {
			textBox.Clear();
			sb = null;
		}

		public override void Flush() {
			if(textBox.IsHandleCreated) {
				if(sb != null) {
					AppendToTextBox(sb.ToString());
				}
				sb = null;
			}
		}

		public override void Write(char c) {
			Write(c.ToString());
		}

		public override void Write(string s) {
			if(textBox.IsHandleCreated) {
				// Leftover buffered text still exists, so the new text is added after it and
				// flushed together, which keeps the output in order.
				if(sb != null) {
					sb.Append(s);
					Flush();
				} else {
					AppendToTextBox(s);
				}
			} else {
				if(sb == null) {
					sb = new StringBuilder();
				}
				sb.Append(s);
			}
		}

		public override void WriteLine(string s) {
			Write(s + "\r\n");
		}

		public override Encoding Encoding {
			get {
				return Encoding.Default;
			}
		}

		/// <summary>
		/// A null lease means this MarshalByRefObject never expires if used across remoting
		/// boundaries.
		/// </summary>
		public override object InitializeLifetimeService() {
			return null;
		}

		#region Utility Methods
		private void AppendToTextBox(string s) {
			// Invoke runs AppendText on the thread that owns the box and waits until it finishes.
			textBox.Invoke(new AppendTextHandler(textBox.AppendText), new object[] { s } );
		}
        #endregion

		#region Event Handlers
		private void OnHandleCreated(object sender, EventArgs e) {
			Flush();
		}
		#endregion
	}
}
