/*
 * A label that paints its own Text at the top-left and then each entry of Items on its own line
 * below, prefixed by the bullet character and a space. Each line starts at the height measured for
 * the line above it. Items and the bullet are editable in the designer.
 */
using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Collections.Specialized;
using System.Diagnostics;

namespace Torletia.Install.Wizard.Controls {
	public class BulletList : Label {
		private char bulletCharacter = '\u2022';
		/// <summary>
		/// Created once in the constructor and never replaced. Items has no setter, so the designer
		/// fills this same collection.
		/// </summary>
		private StringCollection items;

		public BulletList() {
			items = new StringCollection();
		}

		#region Provide a means to add items to collection
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("Appearance")]
		[Description("A collection of items to appear with a bullet")]
		[Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		public virtual StringCollection Items {
			get {
				return this.items;
			}
		}
		#endregion

		#region BulletCharacter specification
		[Browsable(true)]
		[DefaultValue('\u2022')]
		[Category("Appearance")]
		[Description("Gets/Sets the character that will be displayed before each bulleted item")]
		public virtual char BulletCharacter {
			get {
				return this.bulletCharacter;
			}
			set {
				this.bulletCharacter = value;
			}
		}
		#endregion

		/// <summary>
		/// Base label painting is not called, so Text and the bullets appear only through the two
		/// DrawString calls here.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e) {
			Graphics g = e.Graphics;
			PointF location = new PointF(0, 0);

			using(Brush b = new SolidBrush(this.ForeColor)) {
				StringFormat format = StringFormat.GenericTypographic;

				SizeF sz = g.MeasureString(this.Text, this.Font);
				g.DrawString(this.Text, this.Font, b, location, format);

				foreach(string s in items) {
					string text = BulletCharacter + " " + s;
					// The offset grows by the height measured for the previous line. If Text
					// measures 15 high, the first bullet sits at Y=15, and a 15-high bullet line
					// puts the next one at Y=30.
					location.Y += sz.Height;
					sz = g.MeasureString(text, this.Font);
					Trace.WriteLine(location.ToString());
					g.DrawString(text, this.Font, b, location, format);
				}
			}
		}
	}
}
