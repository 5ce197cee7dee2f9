/*
 * Shows a fixed error dialog whose bold title and description are whatever the caller writes into
 * TitleText and ErrDescription. The form sets neither itself, and OK or Enter closes it.
 */
using System;
using System.Windows.Forms;

namespace Normevia
{
    /// <summary>
    /// An error with a title and a description.
    /// </summary>
    public partial class GenericErrorMessageDialog : Form
    {
        public GenericErrorMessageDialog()
        {
            InitializeComponent();
        }

        public string TitleText
        {
            get { return lblTitle.Text; }
            set { lblTitle.Text = value; }
        }

        public string ErrDescription
        {
            get { return lblDescription.Text; }
            set { lblDescription.Text = value; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
