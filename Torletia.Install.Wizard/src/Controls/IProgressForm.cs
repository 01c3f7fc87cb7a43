/*
 * Contract for a form that shows a progress value with a description.
 */
using System.Windows.Forms;


namespace Torletia.Install.Wizard.Controls
{
	public interface IProgressForm 
	{
		void SetProgress(int progress, string description);
	}
}
