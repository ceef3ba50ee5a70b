namespace Calterex.UpdaterDLL
{
    partial class frmUpdate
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmUpdate));
            this.lblMessage = new System.Windows.Forms.Label();
            this.btnYes = new System.Windows.Forms.Button();
            this.btnNo = new System.Windows.Forms.Button();
            this.lblAsk = new System.Windows.Forms.Label();
            this.cbAskTime = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(2, 9);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(389, 13);
            this.lblMessage.TabIndex = 0;
            this.lblMessage.Text = "A new version is available would you like to download it?";
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnYes
            // 
            this.btnYes.Location = new System.Drawing.Point(132, 76);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new System.Drawing.Size(62, 23);
            this.btnYes.TabIndex = 1;
            this.btnYes.Text = "Yes";
            this.btnYes.UseVisualStyleBackColor = true;
            this.btnYes.Click += new System.EventHandler(this.btnYes_Click);
            // 
            // btnNo
            // 
            this.btnNo.Location = new System.Drawing.Point(200, 76);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new System.Drawing.Size(62, 23);
            this.btnNo.TabIndex = 2;
            this.btnNo.Text = "No";
            this.btnNo.UseVisualStyleBackColor = true;
            this.btnNo.Click += new System.EventHandler(this.btnNo_Click);
            // 
            // lblAsk
            // 
            this.lblAsk.Location = new System.Drawing.Point(29, 42);
            this.lblAsk.Name = "lblAsk";
            this.lblAsk.Size = new System.Drawing.Size(117, 13);
            this.lblAsk.TabIndex = 3;
            this.lblAsk.Text = "Remind me:";
            this.lblAsk.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cbAskTime
            // 
            this.cbAskTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAskTime.FormattingEnabled = true;
            this.cbAskTime.Items.AddRange(new object[] {
            "next time",
            "1 day",
            "1 week",
            "2 weeks",
            "3 weeks",
            "1 month"});
            this.cbAskTime.Location = new System.Drawing.Point(151, 39);
            this.cbAskTime.Name = "cbAskTime";
            this.cbAskTime.Size = new System.Drawing.Size(93, 21);
            this.cbAskTime.TabIndex = 4;
            // 
            // frmUpdate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(395, 111);
            this.Controls.Add(this.cbAskTime);
            this.Controls.Add(this.lblAsk);
            this.Controls.Add(this.btnNo);
            this.Controls.Add(this.btnYes);
            this.Controls.Add(this.lblMessage);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmUpdate";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "New version";
            this.Load += new System.EventHandler(this.Form2_Load);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.Button btnYes;
        private System.Windows.Forms.Button btnNo;
        private System.Windows.Forms.Label lblAsk;
        private System.Windows.Forms.ComboBox cbAskTime;
    }
}
