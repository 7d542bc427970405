/*
 * Provides a UserControl base class whose menu-panel members do nothing and return -1, so derived
 * panels override only the members they need.
 */
using System.Windows.Forms;

namespace ElveZa.CompactUtilities
{
    public class BaseMenuPanel : UserControl, IBaseMenuPanel, IMenuPanel
    {
        public virtual int Count { get { return -1; } set { } }
        public virtual void SetupPanel(object[] o, object[] fullName) { }
        public virtual void UpdatePanel() { }
        /// <summary>
        /// The setter discards the assigned value, so Selection reads back as -1 unless a subclass
        /// overrides both accessors.
        /// </summary>
        public virtual int Selection { get { return -1; } set { } }
        public virtual int NextSelection { get { return -1; } }
        public virtual int PreviousSelection { get { return -1; } }
    }
}
