/*
 * Fills a fixed dialog with caption and value pairs for the version the ribbon holds in
 * selectionProperties, with captions from the ribbon's current translation. Each AddRow call adds
 * two labels, and the table has two columns, so each pair fills one row in the order the
 * constructor calls them. OK closes the form.
 */
using System;
using System.Windows.Forms;
using Normevia.Models;

namespace Normevia
{
    /// <summary>
    /// The properties of the version selected on the ribbon.
    /// </summary>
    public partial class SelectionProperties : Form
    {
        public SelectionProperties()
        {
            InitializeComponent();
            Translation text = NormeviaRibbon.usedLanguageTranslation;
            ActiveVersion version = Globals.Ribbons.NormeviaRibbon.selectionProperties;
            Text = text.Properties;
            AddRow(text.Model, version.ModelName);
            AddRow(text.Segment, version.Segment);
            AddRow(text.MajorVersion, version.MajorVersion.ToString());
            AddRow(text.MinorVersion, version.MinorVersion.ToString());
            AddRow(text.Comment, version.Comments);
            AddRow(text.SavedBy, version.SavedBy);
            // Day first, then month, a four-digit year and the time on a 24-hour clock.
            AddRow(text.SavedAt, version.SavedOn.ToString("dd.MM.yyyy HH:mm"));
            AddRow(text.BasedOn, version.BasedOn);
        }

        private void AddRow(string caption, string value)
        {
            tlpProperties.Controls.Add(new Label { Text = caption, AutoSize = true });
            tlpProperties.Controls.Add(new Label { Text = value, AutoSize = true });
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
