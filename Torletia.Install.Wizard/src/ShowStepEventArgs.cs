/*
 * Event data telling which way the wizard is moving when a step is shown; the direction is set
 * once and is read-only.
 */
using System;

namespace Torletia.Install.Wizard
{
    public class ShowStepEventArgs : EventArgs
    {
        private BaseWizard.StepDirection direction;
        public ShowStepEventArgs(BaseWizard.StepDirection direction)
        {
            this.direction = direction;
        }
        public BaseWizard.StepDirection Direction
        {
            get { return direction; }
        }
    }
}
