using System;
using System.Windows.Forms;

namespace Normevia
{
    /// <summary>
    /// The model's latest template: its version, release date and what is new, and whether the open
    /// workbook already is that version.
    /// </summary>
    public partial class TemplateInformation : Form
    {
        public TemplateInformation(string version, string releaseDate, string whatsNew, bool isCurrent)
        {
            InitializeComponent();
            lblVersion.Text = "Latest template version: " + version;
            lblReleaseDate.Text = "Released: " + releaseDate;
            lblWhatsNew.Text = "What's new: " + whatsNew;
            if (isCurrent)
                lblState.Text = "This workbook is the latest template.";
            else
                lblState.Text = "A newer template is available. Please use it instead of this workbook.";
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
