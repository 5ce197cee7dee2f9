namespace Normevia.Models.Excel
{
    /// <summary>
    /// The add-in's state for one open workbook, kept in ThisAddIn.WbDict under its full name.
    /// </summary>
    public class WorkbookInfo
    {
        public string WbFullName { get; set; } = "";
        public string WbWatermark { get; set; } = "";
        public string WbTemplateVersion { get; set; } = "";
        public string LoggedOnUsername { get; set; } = "";
        public bool IsLoggedOn { get; set; }
        public int LastGotMinorId { get; set; }
    }
}
