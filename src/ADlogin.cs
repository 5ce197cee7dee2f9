using System;
using System.Windows.Forms;

namespace Normevia
{
    /// <summary>
    /// Tells that the Windows user has no access to Normevia.
    /// </summary>
    public partial class ADlogin : Form
    {
        public ADlogin()
        {
            InitializeComponent();
            Text = NormeviaRibbon.usedLanguageTranslation.Login;
        }

        public string StatusLabelText
        {
            get { return lblStatus.Text; }
            set { lblStatus.Text = value; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
