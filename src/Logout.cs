/*
 * Confirms a logout; Yes and No each set ThisAddIn.LogoutYes and close the form, and Escape acts
 * as No.
 */
using System;
using System.Windows.Forms;

namespace Normevia
{
    /// <summary>
    /// Asks to confirm the logout; the answer is left in ThisAddIn.LogoutYes.
    /// </summary>
    public partial class Logout : Form
    {
        public Logout()
        {
            InitializeComponent();
            // Reset when the form is built, so closing it by the title bar without pressing a
            // button still reads as no rather than as an earlier yes.
            ThisAddIn.LogoutYes = false;
            Text = NormeviaRibbon.usedLanguageTranslation.Logout;
            lblConfirm.Text = NormeviaRibbon.usedLanguageTranslation.ConfirmLogout;
            btnYes.Text = NormeviaRibbon.usedLanguageTranslation.Yes;
            btnNo.Text = NormeviaRibbon.usedLanguageTranslation.No;
        }

        private void btnYes_Click(object sender, EventArgs e)
        {
            ThisAddIn.LogoutYes = true;
            Close();
        }

        private void btnNo_Click(object sender, EventArgs e)
        {
            ThisAddIn.LogoutYes = false;
            Close();
        }
    }
}
