namespace Torletia.Install.Wizard
{
    /// <summary>An action a closer will perform; the overview lists it when Enabled.</summary>
    public class OverviewItem
    {
        private string m_text;
        private bool m_enabled;

        public OverviewItem(string text, bool enabled)
        {
            m_text = text;
            m_enabled = enabled;
        }

        public string Text
        {
            get { return m_text; }
        }

        public bool Enabled
        {
            get { return m_enabled; }
        }
    }
}
