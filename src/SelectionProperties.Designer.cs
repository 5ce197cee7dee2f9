namespace Normevia
{
    partial class SelectionProperties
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
            this.tlpProperties = new System.Windows.Forms.TableLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // tlpProperties
            // 
            this.tlpProperties.Name = "tlpProperties";
            this.tlpProperties.Location = new System.Drawing.Point(12, 12);
            this.tlpProperties.Size = new System.Drawing.Size(420, 200);
            this.tlpProperties.ColumnCount = 2;
            // 
            // btnOK
            // 
            this.btnOK.Name = "btnOK";
            this.btnOK.Location = new System.Drawing.Point(342, 220);
            this.btnOK.Size = new System.Drawing.Size(90, 28);
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // SelectionProperties
            // 
            this.ClientSize = new System.Drawing.Size(444, 260);
            this.Controls.Add(this.tlpProperties);
            this.Controls.Add(this.btnOK);
            this.AcceptButton = this.btnOK;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectionProperties";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel tlpProperties;
        private System.Windows.Forms.Button btnOK;
    }
}
