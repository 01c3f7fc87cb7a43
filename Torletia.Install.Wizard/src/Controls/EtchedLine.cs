/*
 * Paints a two-pixel horizontal groove across the control: a grey line on the top row and a white
 * line on the row below.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace Torletia.Install.Wizard.Controls {
	public class EtchedLine : Control {
		public EtchedLine() {
		}
	
		protected override void OnPaint(PaintEventArgs pe) {
			Graphics g = pe.Graphics;

			using(Pen p = new Pen(Color.FromArgb(128, 128, 128))) {
				g.DrawLine(p, new Point(0, 0), new Point(this.Width, 0));
			}
                
			g.DrawLine(Pens.White, new Point(0, 1), new Point(this.Width, 1));

			base.OnPaint(pe);
		}

		/// <summary>
		/// Two pixels high, matching the two rows drawn in OnPaint.
		/// </summary>
		protected override Size DefaultSize {
			get {
				return new Size(75, 2);
			}
		}

		#region Additional Properties
		[Description("Gets/Sets the width of the line")]
		[Browsable(true)]
		[Category("Layout")]
		public int Width {
			get {
				return this.Size.Width;
			}
			set {
				this.Size = new Size(value, 2);
			}
		}
		#endregion
	}
}
