/*
 * Labels and buttons take their text from the ribbon's current translation when the form is built.
 * On OK, three database checks run in turn, and the first one to fail sets the info label; only
 * when all pass is the user written onto ThisAddIn.currentWorkbook.
 */
using System;
using System.Windows.Forms;
using Normevia.DatabaseOperations;

namespace Normevia
{
    /// <summary>
    /// User & Password login: logs the current workbook on when the user exists, the password is
    /// right and the user has access to the workbook's model; otherwise it says why and stays open.
    /// </summary>
    public partial class Login : Form
    {
        public Login()
        {
            InitializeComponent();
            Text = NormeviaRibbon.usedLanguageTranslation.Login;
            lblInfo.Text = NormeviaRibbon.usedLanguageTranslation.LoginText5;
            lblUsername.Text = NormeviaRibbon.usedLanguageTranslation.Username;
            lblPassword.Text = NormeviaRibbon.usedLanguageTranslation.Password;
            btnOK.Text = NormeviaRibbon.usedLanguageTranslation.Login;
            btnCancel.Text = NormeviaRibbon.usedLanguageTranslation.LoginText4;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The order matters: the password is checked only for a user that exists, and access
            // is checked against the current workbook's watermark.
            if (!DBController.DoesUserExist(tbUsername.Text))
            {
                lblInfo.Text = NormeviaRibbon.usedLanguageTranslation.LoginText1;
            }
            else if (!DBController.PasswordIsCorrect(tbUsername.Text, tbPassword.Text))
            {
                lblInfo.Text = NormeviaRibbon.usedLanguageTranslation.LoginText2;
            }
            else if (!DBController.LoggedInUserHasAnyAccess(tbUsername.Text, ThisAddIn.currentWorkbook.WbWatermark))
            {
                lblInfo.Text = NormeviaRibbon.usedLanguageTranslation.LoginText3;
            }
            else
            {
                ThisAddIn.currentWorkbook.LoggedOnUsername = tbUsername.Text;
                ThisAddIn.currentWorkbook.IsLoggedOn = true;
                // Writes the object back into WbDict under its full name, so the entry for this
                // workbook holds the logged-on state.
                ThisAddIn.WbDict[ThisAddIn.currentWorkbook.WbFullName] = ThisAddIn.currentWorkbook;
                Close();
            }
        }

        /// <summary>
        /// Escape also lands here; the workbook's state is left unchanged.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
