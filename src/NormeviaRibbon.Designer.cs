using Microsoft.Office.Tools.Ribbon;
using System;
using System.Drawing;
using System.Security.Principal;
using System.Windows.Forms;

namespace Normevia
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Microsoft.Office.Tools.Ribbon;
    using Excel = Microsoft.Office.Interop.Excel;
    using Normevia.Properties;
    using System.Resources;
    using Normevia.Models;
    using Normevia.DatabaseOperations;

    public partial class NormeviaRibbon
    {
        #region Properties
        /// <summary>
        /// Holds the segment, version and model picked on the ribbon; created here so handlers
        /// never see null.
        /// </summary>
        public Normevia.Models.ActiveVersion selectionProperties = new ActiveVersion();
        #endregion

        #region Methods
        /// <summary>
        /// The base constructor needs the ribbon factory before InitializeComponent creates any
        /// controls.
        /// </summary>
        public NormeviaRibbon()
            : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
        }
        #endregion
        private void btnTemplateInfo_Click(object sender, RibbonControlEventArgs e)
        {
            // An empty watermark marks the open workbook as not built from an Normevia template, so no
            // server lookup is attempted.
            if (ThisAddIn.currentWorkbook.WbWatermark != "")
            {
                Normevia.DatabaseOperations.DataCollectionInterface.LatestExcelTemplate newTemplate = DBController.GetLatestExcelTemplate(ThisAddIn.currentWorkbook.WbWatermark);
                // The server reports an empty version for models without template tracking; a
                // matching version opens the dialog with true, meaning the template is current.
                if (newTemplate.Version != "" && newTemplate.Version == ThisAddIn.currentWorkbook.WbTemplateVersion)
                {
                    TemplateInformation ObjInfo = new TemplateInformation(newTemplate.Version, newTemplate.ReleaseDate, newTemplate.WhatsNew, true);
                    ObjInfo.ShowDialog();
                }
                else if (newTemplate.Version != "" && newTemplate.Version != ThisAddIn.currentWorkbook.WbTemplateVersion)
                {
                    // A different non-empty version opens the same dialog with false, so it can
                    // offer the newer release.
                    TemplateInformation ObjInfo = new TemplateInformation(newTemplate.Version, newTemplate.ReleaseDate, newTemplate.WhatsNew, false);
                    ObjInfo.ShowDialog();
                }
                else
                {
                    // Reached only when the server returned an empty version for this watermark.
                    System.Windows.Forms.MessageBox.Show("This feature is not enabled for that particular Model yet.", "Unable to check Excel Template for updates", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("This is not a valid Normevia Template.", "Unable to check Excel Template for updates", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only dispose managed components when called from Dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.rtbNormevia = this.Factory.CreateRibbonTab();
            this.grpStatus = this.Factory.CreateRibbonGroup();
            this.btnLogin = this.Factory.CreateRibbonButton();
            this.grpSelection = this.Factory.CreateRibbonGroup();
            this.cbSegments = this.Factory.CreateRibbonDropDown();
            this.cbMajorVersions = this.Factory.CreateRibbonDropDown();
            this.cbMinorVersions = this.Factory.CreateRibbonDropDown();
            this.separator1 = this.Factory.CreateRibbonSeparator();
            this.btnGetData = this.Factory.CreateRibbonButton();
            this.separator3 = this.Factory.CreateRibbonSeparator();
            this.rddModel = this.Factory.CreateRibbonDropDown();
            this.btnProperties = this.Factory.CreateRibbonButton();
            this.btnRefresh = this.Factory.CreateRibbonButton();
            this.grpData = this.Factory.CreateRibbonGroup();
            this.btnSave = this.Factory.CreateRibbonButton();
            this.grpConfiguration = this.Factory.CreateRibbonGroup();
            this.btnConfig = this.Factory.CreateRibbonButton();
            this.separator2 = this.Factory.CreateRibbonSeparator();
            this.btnConnCheck = this.Factory.CreateRibbonButton();
            this.btnClearWb = this.Factory.CreateRibbonButton();
            this.cbLanguage = this.Factory.CreateRibbonDropDown();
            this.grpAbout = this.Factory.CreateRibbonGroup();
            this.btnAboutTemplate = this.Factory.CreateRibbonButton();
            this.btnAboutRibbon = this.Factory.CreateRibbonButton();
            this.rtbNormevia.SuspendLayout();
            this.grpStatus.SuspendLayout();
            this.grpSelection.SuspendLayout();
            this.grpData.SuspendLayout();
            this.grpConfiguration.SuspendLayout();
            this.grpAbout.SuspendLayout();
            this.SuspendLayout();
            // 
            // rtbNormevia
            // 
            this.rtbNormevia.Groups.Add(this.grpStatus);
            this.rtbNormevia.Groups.Add(this.grpSelection);
            this.rtbNormevia.Groups.Add(this.grpData);
            this.rtbNormevia.Groups.Add(this.grpConfiguration);
            this.rtbNormevia.Groups.Add(this.grpAbout);
            this.rtbNormevia.Label = "Normevia";
            this.rtbNormevia.Name = "rtbNormevia";
            // 
            // grpStatus
            // 
            this.grpStatus.Items.Add(this.btnLogin);
            this.grpStatus.Label = "Status";
            this.grpStatus.Name = "grpStatus";
            // 
            // btnLogin
            // 
            this.btnLogin.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnLogin.Image = global::Normevia.Properties.Resources.log_in;
            this.btnLogin.Label = "Login";
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.ShowImage = true;
            this.btnLogin.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnLogin_Click);
            // 
            // grpSelection
            // 
            this.grpSelection.Items.Add(this.cbSegments);
            this.grpSelection.Items.Add(this.cbMajorVersions);
            this.grpSelection.Items.Add(this.cbMinorVersions);
            this.grpSelection.Items.Add(this.separator1);
            this.grpSelection.Items.Add(this.btnGetData);
            this.grpSelection.Items.Add(this.separator3);
            this.grpSelection.Items.Add(this.rddModel);
            this.grpSelection.Items.Add(this.btnProperties);
            this.grpSelection.Items.Add(this.btnRefresh);
            this.grpSelection.Label = "Selection";
            this.grpSelection.Name = "grpSelection";
            // 
            // cbSegments
            // 
            this.cbSegments.Label = "Segment:";
            this.cbSegments.Name = "cbSegments";
            this.cbSegments.SizeString = "xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx";
            this.cbSegments.SelectionChanged += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.cbSegments_SelectionChanged);
            // 
            // cbMajorVersions
            // 
            this.cbMajorVersions.Label = "Major: ";
            this.cbMajorVersions.Name = "cbMajorVersions";
            this.cbMajorVersions.SizeString = "xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx";
            this.cbMajorVersions.SelectionChanged += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.cbMajorVersions_SelectionChanged);
            // 
            // cbMinorVersions
            // 
            this.cbMinorVersions.Label = "Minor:";
            this.cbMinorVersions.Name = "cbMinorVersions";
            this.cbMinorVersions.SizeString = "xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx";
            this.cbMinorVersions.SelectionChanged += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.cbMinorVersions_SelectionChanged);
            // 
            // separator1
            // 
            this.separator1.Name = "separator1";
            // 
            // btnGetData
            // 
            this.btnGetData.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnGetData.Image = global::Normevia.Properties.Resources.server_to_client;
            this.btnGetData.Label = "Get";
            this.btnGetData.Name = "btnGetData";
            this.btnGetData.ShowImage = true;
            this.btnGetData.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnGetData_Click);
            // 
            // separator3
            // 
            this.separator3.Name = "separator3";
            // 
            // rddModel
            // 
            this.rddModel.Enabled = false;
            this.rddModel.Label = "Model:";
            this.rddModel.Name = "rddModel";
            this.rddModel.SizeString = "xxxxxxxxxxxxxxxxxxxxxxxx";
            // 
            // btnProperties
            // 
            this.btnProperties.Image = global::Normevia.Properties.Resources.document_text;
            this.btnProperties.Label = "Properties";
            this.btnProperties.Name = "btnProperties";
            this.btnProperties.ShowImage = true;
            this.btnProperties.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnProperties_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.Image = global::Normevia.Properties.Resources.refresh;
            this.btnRefresh.Label = "Refresh";
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.ShowImage = true;
            this.btnRefresh.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnRefresh_Click);
            // 
            // grpData
            // 
            this.grpData.Items.Add(this.btnSave);
            this.grpData.Label = "Data";
            this.grpData.Name = "grpData";
            // 
            // btnSave
            // 
            this.btnSave.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnSave.Enabled = false;
            this.btnSave.Image = global::Normevia.Properties.Resources.safe_into;
            this.btnSave.Label = "Save";
            this.btnSave.Name = "btnSave";
            this.btnSave.ShowImage = true;
            this.btnSave.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnSave_Click);
            // 
            // grpConfiguration
            // 
            this.grpConfiguration.Items.Add(this.btnConfig);
            this.grpConfiguration.Items.Add(this.separator2);
            this.grpConfiguration.Items.Add(this.btnConnCheck);
            this.grpConfiguration.Items.Add(this.btnClearWb);
            this.grpConfiguration.Items.Add(this.cbLanguage);
            this.grpConfiguration.Label = "Configuration";
            this.grpConfiguration.Name = "grpConfiguration";
            // 
            // btnConfig
            // 
            this.btnConfig.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnConfig.Image = global::Normevia.Properties.Resources.registry;
            this.btnConfig.Label = "Config";
            this.btnConfig.Name = "btnConfig";
            this.btnConfig.ShowImage = true;
            this.btnConfig.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnConfig_Click);
            // 
            // separator2
            // 
            this.separator2.Name = "separator2";
            // 
            // btnConnCheck
            // 
            this.btnConnCheck.Image = global::Normevia.Properties.Resources.Db_ERROR;
            this.btnConnCheck.Label = "Check connection";
            this.btnConnCheck.Name = "btnConnCheck";
            this.btnConnCheck.ShowImage = true;
            // 
            // btnClearWb
            // 
            this.btnClearWb.Image = global::Normevia.Properties.Resources.delete;
            this.btnClearWb.Label = "Clear workbook";
            this.btnClearWb.Name = "btnClearWb";
            this.btnClearWb.ShowImage = true;
            this.btnClearWb.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnClearWb_Click);
            // 
            // cbLanguage
            // 
            this.cbLanguage.Label = "Language: ";
            this.cbLanguage.Name = "cbLanguage";
            this.cbLanguage.SizeString = "xxxxxxxxxxxxxxxxxxxxxx";
            this.cbLanguage.SelectionChanged += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.cbLanguage_SelectionChanged);
            // 
            // grpAbout
            // 
            this.grpAbout.Items.Add(this.btnAboutTemplate);
            this.grpAbout.Items.Add(this.btnAboutRibbon);
            this.grpAbout.Label = "About";
            this.grpAbout.Name = "grpAbout";
            // 
            // btnAboutTemplate
            // 
            this.btnAboutTemplate.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnAboutTemplate.Enabled = false;
            this.btnAboutTemplate.Image = global::Normevia.Properties.Resources.EXCEL_2581;
            this.btnAboutTemplate.Label = "About Template";
            this.btnAboutTemplate.Name = "btnAboutTemplate";
            this.btnAboutTemplate.ShowImage = true;
            this.btnAboutTemplate.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnTemplateInfo_Click);
            // 
            // btnAboutRibbon
            // 
            this.btnAboutRibbon.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnAboutRibbon.Image = global::Normevia.Properties.Resources.logo_png_32p;
            this.btnAboutRibbon.Label = "About Ribbon";
            this.btnAboutRibbon.Name = "btnAboutRibbon";
            this.btnAboutRibbon.ShowImage = true;
            this.btnAboutRibbon.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnAbout_Click);
            // 
            // NormeviaRibbon
            // 
            this.Name = "NormeviaRibbon";
            this.RibbonType = "Microsoft.Excel.Workbook";
            this.Tabs.Add(this.rtbNormevia);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.NormeviaRibbon_Load);
            this.rtbNormevia.ResumeLayout(false);
            this.rtbNormevia.PerformLayout();
            this.grpStatus.ResumeLayout(false);
            this.grpStatus.PerformLayout();
            this.grpSelection.ResumeLayout(false);
            this.grpSelection.PerformLayout();
            this.grpData.ResumeLayout(false);
            this.grpData.PerformLayout();
            this.grpConfiguration.ResumeLayout(false);
            this.grpConfiguration.PerformLayout();
            this.grpAbout.ResumeLayout(false);
            this.grpAbout.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        #region Variables, Collections and Properties
        //Properties linked to the Ribbon
        public static Normevia.Models.Translation usedLanguageTranslation = new Normevia.Models.Translation();

        //Login and pre-loading settings
        public static string authenticationType = "";
        /// <summary>
        /// Login and reload defaults; all ribbon instances share these static settings.
        /// </summary>
        public static bool useADlogin = true;
        public static bool getDataAfterLogin = true;
        public static bool getDataAfterSave = true;

        //Logging settings
        public static bool useLogFile = false;
        public static string logFileLocation = "";

        //Server and database connection properties
        public static string connectionType = "Webservice";
        /// <summary>
        /// Kept with its trailing "://" so the address and port can be appended directly.
        /// </summary>
        public static string webserviceProtocol = "http://";
        public static string webserviceAddress = "";
        public static string webservicePort = "";
        public static string databaseServer = "NormeviaServer";
        public static string databaseConnection = "Normevia";
        public static string databaseUser = "";
        public static string databasePwd = "";

        //Properties linked to the sheet of the Datagrid
        public static int getSegment = -1;
        #endregion
    }
}
