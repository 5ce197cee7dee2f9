/*
 * Shows a fixed dialog with the logo and a two-line label, the product name above the version from
 * NormeviaRibbon.NormeviaRibbonVersion; OK or Enter closes it.
 */
using System;
using System.Windows.Forms;

namespace Normevia
{
    /// <summary>
    /// The add-in's name and version.
    /// </summary>
    public partial class About : Form
    {
        public About()
        {
            InitializeComponent();
            lblProduct.Text = "Normevia Excel add-in" + Environment.NewLine + "Version " + NormeviaRibbon.NormeviaRibbonVersion;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
