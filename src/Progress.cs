using System.Windows.Forms;

namespace Normevia
{
    /// <summary>
    /// Shows which step a long action is at; shown with Show() and closed when it is done.
    /// </summary>
    public partial class Progress : Form
    {
        public Progress()
        {
            InitializeComponent();
        }

        public string ProgressText
        {
            get { return lblProgress.Text; }
            set
            {
                lblProgress.Text = value;
                lblProgress.Refresh();
            }
        }
    }
}
