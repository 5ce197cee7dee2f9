namespace Normevia
{
    partial class Config
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblServer = new System.Windows.Forms.Label();
            this.cbAuthentication = new System.Windows.Forms.ComboBox();
            this.tbServer = new System.Windows.Forms.TextBox();
            this.lblAuthenticationType = new System.Windows.Forms.Label();
            this.tbPort = new System.Windows.Forms.TextBox();
            this.lblPort = new System.Windows.Forms.Label();
            this.tbDBServer = new System.Windows.Forms.TextBox();
            this.lblDBServer = new System.Windows.Forms.Label();
            this.tbDatabase = new System.Windows.Forms.TextBox();
            this.lblDatabase = new System.Windows.Forms.Label();
            this.cbConnectionType = new System.Windows.Forms.ComboBox();
            this.lblConnectionType = new System.Windows.Forms.Label();
            this.tbDBUser = new System.Windows.Forms.TextBox();
            this.lblDBUser = new System.Windows.Forms.Label();
            this.tbDBPWD = new System.Windows.Forms.TextBox();
            this.lblDBPwd = new System.Windows.Forms.Label();
            this.cbWebserviceProtocol = new System.Windows.Forms.ComboBox();
            this.ckbGetDataOnLogin = new System.Windows.Forms.CheckBox();
            this.lblGetDataOnLogin = new System.Windows.Forms.Label();
            this.btnSave = new System.Windows.Forms.Button();
            this.lblGetDataAfterSave = new System.Windows.Forms.Label();
            this.ckbGetDataAfterSave = new System.Windows.Forms.CheckBox();
            this.tbLogLocation = new System.Windows.Forms.TextBox();
            this.lblErrorLogLocation = new System.Windows.Forms.Label();
            this.cbLogs = new System.Windows.Forms.CheckBox();
            this.lblSaveErrorLogs = new System.Windows.Forms.Label();
            this.btnLogFile = new DevExpress.XtraEditors.SimpleButton();
            this.btnTest = new System.Windows.Forms.Button();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.SuspendLayout();
            // 
            // lblServer
            // 
            this.lblServer.ImageAlign = System.Drawing.ContentAlignment.TopRight;
            this.lblServer.Location = new System.Drawing.Point(25, 182);
            this.lblServer.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblServer.Name = "lblServer";
            this.lblServer.Size = new System.Drawing.Size(64, 16);
            this.lblServer.TabIndex = 1;
            this.lblServer.Text = "Server :";
            this.lblServer.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cbAuthentication
            // 
            this.cbAuthentication.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAuthentication.FormattingEnabled = true;
            this.cbAuthentication.Items.AddRange(new object[] {
            "AD (Trusted Domain)",
            "AD (Cross-domain/VPN)",
            "User & Password"});
            this.cbAuthentication.Location = new System.Drawing.Point(198, 242);
            this.cbAuthentication.Margin = new System.Windows.Forms.Padding(4);
            this.cbAuthentication.MaxDropDownItems = 2;
            this.cbAuthentication.Name = "cbAuthentication";
            this.cbAuthentication.Size = new System.Drawing.Size(352, 24);
            this.cbAuthentication.TabIndex = 8;
            this.cbAuthentication.SelectedIndexChanged += new System.EventHandler(this.cbAuthentication_SelectedIndexChanged);
            // 
            // tbServer
            // 
            this.tbServer.Location = new System.Drawing.Point(198, 179);
            this.tbServer.Margin = new System.Windows.Forms.Padding(4);
            this.tbServer.Name = "tbServer";
            this.tbServer.Size = new System.Drawing.Size(352, 22);
            this.tbServer.TabIndex = 6;
            // 
            // lblAuthenticationType
            // 
            this.lblAuthenticationType.AutoSize = true;
            this.lblAuthenticationType.Location = new System.Drawing.Point(85, 245);
            this.lblAuthenticationType.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblAuthenticationType.Name = "lblAuthenticationType";
            this.lblAuthenticationType.Size = new System.Drawing.Size(106, 17);
            this.lblAuthenticationType.TabIndex = 4;
            this.lblAuthenticationType.Text = "Authentication :";
            this.lblAuthenticationType.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbPort
            // 
            this.tbPort.Enabled = false;
            this.tbPort.Location = new System.Drawing.Point(198, 211);
            this.tbPort.Margin = new System.Windows.Forms.Padding(4);
            this.tbPort.Name = "tbPort";
            this.tbPort.Size = new System.Drawing.Size(72, 22);
            this.tbPort.TabIndex = 7;
            // 
            // lblPort
            // 
            this.lblPort.Location = new System.Drawing.Point(61, 214);
            this.lblPort.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblPort.Name = "lblPort";
            this.lblPort.Size = new System.Drawing.Size(129, 16);
            this.lblPort.TabIndex = 5;
            this.lblPort.Text = "Port :";
            this.lblPort.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbDBServer
            // 
            this.tbDBServer.Location = new System.Drawing.Point(198, 82);
            this.tbDBServer.Margin = new System.Windows.Forms.Padding(4);
            this.tbDBServer.Name = "tbDBServer";
            this.tbDBServer.Size = new System.Drawing.Size(352, 22);
            this.tbDBServer.TabIndex = 2;
            // 
            // lblDBServer
            // 
            this.lblDBServer.Location = new System.Drawing.Point(49, 86);
            this.lblDBServer.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDBServer.Name = "lblDBServer";
            this.lblDBServer.Size = new System.Drawing.Size(141, 16);
            this.lblDBServer.TabIndex = 7;
            this.lblDBServer.Text = "DB Server :";
            this.lblDBServer.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbDatabase
            // 
            this.tbDatabase.Location = new System.Drawing.Point(198, 115);
            this.tbDatabase.Margin = new System.Windows.Forms.Padding(4);
            this.tbDatabase.Name = "tbDatabase";
            this.tbDatabase.Size = new System.Drawing.Size(352, 22);
            this.tbDatabase.TabIndex = 3;
            // 
            // lblDatabase
            // 
            this.lblDatabase.Location = new System.Drawing.Point(52, 118);
            this.lblDatabase.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDatabase.Name = "lblDatabase";
            this.lblDatabase.Size = new System.Drawing.Size(138, 16);
            this.lblDatabase.TabIndex = 9;
            this.lblDatabase.Text = "Database :";
            this.lblDatabase.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cbConnectionType
            // 
            this.cbConnectionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbConnectionType.FormattingEnabled = true;
            this.cbConnectionType.Items.AddRange(new object[] {
            "Webservice",
            "SQL"});
            this.cbConnectionType.Location = new System.Drawing.Point(198, 38);
            this.cbConnectionType.Margin = new System.Windows.Forms.Padding(4);
            this.cbConnectionType.Name = "cbConnectionType";
            this.cbConnectionType.Size = new System.Drawing.Size(160, 24);
            this.cbConnectionType.TabIndex = 1;
            this.cbConnectionType.SelectedIndexChanged += new System.EventHandler(this.cbConnectionType_SelectedIndexChanged);
            // 
            // lblConnectionType
            // 
            this.lblConnectionType.Location = new System.Drawing.Point(45, 40);
            this.lblConnectionType.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblConnectionType.Name = "lblConnectionType";
            this.lblConnectionType.Size = new System.Drawing.Size(145, 16);
            this.lblConnectionType.TabIndex = 12;
            this.lblConnectionType.Text = "Connection Type :";
            this.lblConnectionType.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbDBUser
            // 
            this.tbDBUser.Location = new System.Drawing.Point(198, 148);
            this.tbDBUser.Margin = new System.Windows.Forms.Padding(4);
            this.tbDBUser.Name = "tbDBUser";
            this.tbDBUser.Size = new System.Drawing.Size(119, 22);
            this.tbDBUser.TabIndex = 4;
            // 
            // lblDBUser
            // 
            this.lblDBUser.Location = new System.Drawing.Point(58, 150);
            this.lblDBUser.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDBUser.Name = "lblDBUser";
            this.lblDBUser.Size = new System.Drawing.Size(132, 16);
            this.lblDBUser.TabIndex = 13;
            this.lblDBUser.Text = "DB User :";
            this.lblDBUser.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbDBPWD
            // 
            this.tbDBPWD.Location = new System.Drawing.Point(430, 148);
            this.tbDBPWD.Margin = new System.Windows.Forms.Padding(4);
            this.tbDBPWD.Name = "tbDBPWD";
            this.tbDBPWD.PasswordChar = '*';
            this.tbDBPWD.Size = new System.Drawing.Size(119, 22);
            this.tbDBPWD.TabIndex = 5;
            // 
            // lblDBPwd
            // 
            this.lblDBPwd.Location = new System.Drawing.Point(328, 150);
            this.lblDBPwd.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDBPwd.Name = "lblDBPwd";
            this.lblDBPwd.Size = new System.Drawing.Size(95, 16);
            this.lblDBPwd.TabIndex = 15;
            this.lblDBPwd.Text = "DB Pwd :";
            this.lblDBPwd.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cbWebserviceProtocol
            // 
            this.cbWebserviceProtocol.Enabled = false;
            this.cbWebserviceProtocol.FormattingEnabled = true;
            this.cbWebserviceProtocol.Location = new System.Drawing.Point(96, 179);
            this.cbWebserviceProtocol.Margin = new System.Windows.Forms.Padding(2);
            this.cbWebserviceProtocol.Name = "cbWebserviceProtocol";
            this.cbWebserviceProtocol.Size = new System.Drawing.Size(94, 24);
            this.cbWebserviceProtocol.TabIndex = 16;
            // 
            // ckbGetDataOnLogin
            // 
            this.ckbGetDataOnLogin.AutoSize = true;
            this.ckbGetDataOnLogin.Location = new System.Drawing.Point(198, 282);
            this.ckbGetDataOnLogin.Margin = new System.Windows.Forms.Padding(2);
            this.ckbGetDataOnLogin.Name = "ckbGetDataOnLogin";
            this.ckbGetDataOnLogin.Size = new System.Drawing.Size(18, 17);
            this.ckbGetDataOnLogin.TabIndex = 17;
            this.ckbGetDataOnLogin.UseVisualStyleBackColor = true;
            // 
            // lblGetDataOnLogin
            // 
            this.lblGetDataOnLogin.AutoSize = true;
            this.lblGetDataOnLogin.Location = new System.Drawing.Point(58, 282);
            this.lblGetDataOnLogin.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblGetDataOnLogin.Name = "lblGetDataOnLogin";
            this.lblGetDataOnLogin.Size = new System.Drawing.Size(143, 17);
            this.lblGetDataOnLogin.TabIndex = 18;
            this.lblGetDataOnLogin.Text = "Get data after Login :";
            this.lblGetDataOnLogin.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnSave
            // 
            this.btnSave.Image = global::Normevia.Properties.Resources.save_as;
            this.btnSave.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSave.Location = new System.Drawing.Point(13, 412);
            this.btnSave.Margin = new System.Windows.Forms.Padding(4);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(132, 36);
            this.btnSave.TabIndex = 0;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // lblGetDataAfterSave
            // 
            this.lblGetDataAfterSave.AutoSize = true;
            this.lblGetDataAfterSave.Location = new System.Drawing.Point(58, 310);
            this.lblGetDataAfterSave.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblGetDataAfterSave.Name = "lblGetDataAfterSave";
            this.lblGetDataAfterSave.Size = new System.Drawing.Size(140, 17);
            this.lblGetDataAfterSave.TabIndex = 20;
            this.lblGetDataAfterSave.Text = "Get data after Save :";
            this.lblGetDataAfterSave.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ckbGetDataAfterSave
            // 
            this.ckbGetDataAfterSave.AutoSize = true;
            this.ckbGetDataAfterSave.Location = new System.Drawing.Point(198, 311);
            this.ckbGetDataAfterSave.Margin = new System.Windows.Forms.Padding(2);
            this.ckbGetDataAfterSave.Name = "ckbGetDataAfterSave";
            this.ckbGetDataAfterSave.Size = new System.Drawing.Size(18, 17);
            this.ckbGetDataAfterSave.TabIndex = 19;
            this.ckbGetDataAfterSave.UseVisualStyleBackColor = true;
            // 
            // tbLogLocation
            // 
            this.tbLogLocation.Enabled = false;
            this.tbLogLocation.Location = new System.Drawing.Point(197, 368);
            this.tbLogLocation.Margin = new System.Windows.Forms.Padding(4);
            this.tbLogLocation.Name = "tbLogLocation";
            this.tbLogLocation.Size = new System.Drawing.Size(353, 22);
            this.tbLogLocation.TabIndex = 123;
            // 
            // lblErrorLogLocation
            // 
            this.lblErrorLogLocation.AutoSize = true;
            this.lblErrorLogLocation.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblErrorLogLocation.Location = new System.Drawing.Point(62, 370);
            this.lblErrorLogLocation.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblErrorLogLocation.Name = "lblErrorLogLocation";
            this.lblErrorLogLocation.Size = new System.Drawing.Size(129, 17);
            this.lblErrorLogLocation.TabIndex = 121;
            this.lblErrorLogLocation.Text = "Error Log location :";
            // 
            // cbLogs
            // 
            this.cbLogs.AutoSize = true;
            this.cbLogs.Location = new System.Drawing.Point(198, 341);
            this.cbLogs.Margin = new System.Windows.Forms.Padding(4);
            this.cbLogs.Name = "cbLogs";
            this.cbLogs.Size = new System.Drawing.Size(18, 17);
            this.cbLogs.TabIndex = 122;
            this.cbLogs.UseVisualStyleBackColor = true;
            this.cbLogs.Click += new System.EventHandler(this.cbLogs_Click);
            // 
            // lblSaveErrorLogs
            // 
            this.lblSaveErrorLogs.AutoSize = true;
            this.lblSaveErrorLogs.Location = new System.Drawing.Point(78, 340);
            this.lblSaveErrorLogs.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblSaveErrorLogs.Name = "lblSaveErrorLogs";
            this.lblSaveErrorLogs.Size = new System.Drawing.Size(119, 17);
            this.lblSaveErrorLogs.TabIndex = 124;
            this.lblSaveErrorLogs.Text = "Save Error Logs :";
            this.lblSaveErrorLogs.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnLogFile
            // 
            this.btnLogFile.Enabled = false;
            this.btnLogFile.ImageOptions.Image = global::Normevia.Properties.Resources.Folder;
            this.btnLogFile.Location = new System.Drawing.Point(555, 366);
            this.btnLogFile.Name = "btnLogFile";
            this.btnLogFile.Size = new System.Drawing.Size(27, 25);
            this.btnLogFile.TabIndex = 125;
            this.btnLogFile.Click += new System.EventHandler(this.btnLogFile_Click);
            // 
            // btnTest
            // 
            this.btnTest.Image = global::Normevia.Properties.Resources.stethoscope_24p;
            this.btnTest.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnTest.Location = new System.Drawing.Point(446, 412);
            this.btnTest.Margin = new System.Windows.Forms.Padding(4);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(132, 36);
            this.btnTest.TabIndex = 126;
            this.btnTest.Text = "Test";
            this.btnTest.UseVisualStyleBackColor = true;
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // Config
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(591, 461);
            this.Controls.Add(this.btnTest);
            this.Controls.Add(this.btnLogFile);
            this.Controls.Add(this.lblSaveErrorLogs);
            this.Controls.Add(this.tbLogLocation);
            this.Controls.Add(this.lblErrorLogLocation);
            this.Controls.Add(this.cbLogs);
            this.Controls.Add(this.lblGetDataAfterSave);
            this.Controls.Add(this.ckbGetDataAfterSave);
            this.Controls.Add(this.lblGetDataOnLogin);
            this.Controls.Add(this.ckbGetDataOnLogin);
            this.Controls.Add(this.cbWebserviceProtocol);
            this.Controls.Add(this.tbDBPWD);
            this.Controls.Add(this.lblDBPwd);
            this.Controls.Add(this.tbDBUser);
            this.Controls.Add(this.lblDBUser);
            this.Controls.Add(this.lblConnectionType);
            this.Controls.Add(this.cbConnectionType);
            this.Controls.Add(this.tbDatabase);
            this.Controls.Add(this.lblDatabase);
            this.Controls.Add(this.tbDBServer);
            this.Controls.Add(this.lblDBServer);
            this.Controls.Add(this.tbPort);
            this.Controls.Add(this.lblPort);
            this.Controls.Add(this.lblAuthenticationType);
            this.Controls.Add(this.tbServer);
            this.Controls.Add(this.cbAuthentication);
            this.Controls.Add(this.lblServer);
            this.Controls.Add(this.btnSave);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Config";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Activated += new System.EventHandler(this.Config_Activated);
            this.Load += new System.EventHandler(this.Config_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Label lblServer;
        private System.Windows.Forms.ComboBox cbAuthentication;
        private System.Windows.Forms.TextBox tbServer;
        private System.Windows.Forms.Label lblAuthenticationType;
        private System.Windows.Forms.TextBox tbPort;
        private System.Windows.Forms.Label lblPort;
        private System.Windows.Forms.TextBox tbDBServer;
        private System.Windows.Forms.Label lblDBServer;
        private System.Windows.Forms.TextBox tbDatabase;
        private System.Windows.Forms.Label lblDatabase;
        private System.Windows.Forms.ComboBox cbConnectionType;
        private System.Windows.Forms.Label lblConnectionType;
        private System.Windows.Forms.TextBox tbDBUser;
        private System.Windows.Forms.Label lblDBUser;
        private System.Windows.Forms.TextBox tbDBPWD;
        private System.Windows.Forms.Label lblDBPwd;
        private System.Windows.Forms.ComboBox cbWebserviceProtocol;
        private System.Windows.Forms.CheckBox ckbGetDataOnLogin;
        private System.Windows.Forms.Label lblGetDataOnLogin;
        private System.Windows.Forms.Label lblGetDataAfterSave;
        private System.Windows.Forms.CheckBox ckbGetDataAfterSave;
        private System.Windows.Forms.TextBox tbLogLocation;
        private System.Windows.Forms.Label lblErrorLogLocation;
        private System.Windows.Forms.CheckBox cbLogs;
        private System.Windows.Forms.Label lblSaveErrorLogs;
        private DevExpress.XtraEditors.SimpleButton btnLogFile;
        private System.Windows.Forms.Button btnTest;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
    }
}
