namespace Normevia
{
    partial class Logout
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
            this.lblConfirm = new System.Windows.Forms.Label();
            this.btnYes = new System.Windows.Forms.Button();
            this.btnNo = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblConfirm
            // 
            this.lblConfirm.Name = "lblConfirm";
            this.lblConfirm.Location = new System.Drawing.Point(12, 12);
            this.lblConfirm.Size = new System.Drawing.Size(300, 40);
            // 
            // btnYes
            // 
            this.btnYes.Name = "btnYes";
            this.btnYes.Location = new System.Drawing.Point(124, 60);
            this.btnYes.Size = new System.Drawing.Size(90, 28);
            this.btnYes.Click += new System.EventHandler(this.btnYes_Click);
            // 
            // btnNo
            // 
            this.btnNo.Name = "btnNo";
            this.btnNo.Location = new System.Drawing.Point(222, 60);
            this.btnNo.Size = new System.Drawing.Size(90, 28);
            this.btnNo.Click += new System.EventHandler(this.btnNo_Click);
            // 
            // Logout
            // 
            this.ClientSize = new System.Drawing.Size(324, 100);
            this.Controls.Add(this.lblConfirm);
            this.Controls.Add(this.btnYes);
            this.Controls.Add(this.btnNo);
            this.AcceptButton = this.btnYes;
            this.CancelButton = this.btnNo;
            this.Text = "Normevia";
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Logout";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label lblConfirm;
        private System.Windows.Forms.Button btnYes;
        private System.Windows.Forms.Button btnNo;
    }
}
