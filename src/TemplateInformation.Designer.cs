namespace Normevia
{
    partial class TemplateInformation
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
            this.lblVersion = new System.Windows.Forms.Label();
            this.lblReleaseDate = new System.Windows.Forms.Label();
            this.lblWhatsNew = new System.Windows.Forms.Label();
            this.lblState = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblVersion
            // 
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Location = new System.Drawing.Point(12, 12);
            this.lblVersion.Size = new System.Drawing.Size(400, 20);
            // 
            // lblReleaseDate
            // 
            this.lblReleaseDate.Name = "lblReleaseDate";
            this.lblReleaseDate.Location = new System.Drawing.Point(12, 36);
            this.lblReleaseDate.Size = new System.Drawing.Size(400, 20);
            // 
            // lblWhatsNew
            // 
            this.lblWhatsNew.Name = "lblWhatsNew";
            this.lblWhatsNew.Location = new System.Drawing.Point(12, 60);
            this.lblWhatsNew.Size = new System.Drawing.Size(400, 80);
            // 
            // lblState
            // 
            this.lblState.Name = "lblState";
            this.lblState.Location = new System.Drawing.Point(12, 144);
            this.lblState.Size = new System.Drawing.Size(400, 20);
            this.lblState.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont, System.Drawing.FontStyle.Bold);
            // 
            // btnOK
            // 
            this.btnOK.Name = "btnOK";
            this.btnOK.Location = new System.Drawing.Point(322, 170);
            this.btnOK.Size = new System.Drawing.Size(90, 28);
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // TemplateInformation
            // 
            this.ClientSize = new System.Drawing.Size(424, 210);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.lblReleaseDate);
            this.Controls.Add(this.lblWhatsNew);
            this.Controls.Add(this.lblState);
            this.Controls.Add(this.btnOK);
            this.AcceptButton = this.btnOK;
            this.Text = "About Template";
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TemplateInformation";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.Label lblReleaseDate;
        private System.Windows.Forms.Label lblWhatsNew;
        private System.Windows.Forms.Label lblState;
        private System.Windows.Forms.Button btnOK;
    }
}
