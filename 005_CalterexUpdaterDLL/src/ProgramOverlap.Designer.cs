using System.Globalization;
namespace Calterex.UpdaterDLL
{
    partial class ProgramOverlap
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

		private System.Windows.Forms.ListBox lstBoxOverlapingPrograms;
		private System.Windows.Forms.Label lblMessage;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnRetry;
		private System.Windows.Forms.Button btnKillAndContinue;
		private System.Globalization.CultureInfo cultureInfo;
		/// <summary>
		/// Inital components of the form
		/// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgramOverlap));
			this.lstBoxOverlapingPrograms = new System.Windows.Forms.ListBox();
			this.lblMessage = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnRetry = new System.Windows.Forms.Button();
			this.btnKillAndContinue = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// lstBoxOverlapingPrograms
			//
			this.lstBoxOverlapingPrograms.FormattingEnabled = true;
			this.lstBoxOverlapingPrograms.HorizontalScrollbar = true;
			this.lstBoxOverlapingPrograms.Location = new System.Drawing.Point(12, 38);
			this.lstBoxOverlapingPrograms.Name = "lstBoxOverlapingPrograms";
			this.lstBoxOverlapingPrograms.Size = new System.Drawing.Size(316, 160);
			this.lstBoxOverlapingPrograms.TabIndex = 0;
			//
			// lblMessage
			//
			this.lblMessage.AutoSize = true;
			this.lblMessage.Location = new System.Drawing.Point(12, 9);
			this.lblMessage.MaximumSize = new System.Drawing.Size(316, 0);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(316, 13);
			this.lblMessage.TabIndex = 1;
			this.lblMessage.Text = "To perform the update the following applications should be closed";
			//
			// btnCancel
			//
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(12, 204);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			//
			// btnRetry
			//
			this.btnRetry.Location = new System.Drawing.Point(138, 204);
			this.btnRetry.Name = "btnRetry";
			this.btnRetry.Size = new System.Drawing.Size(190, 23);
			this.btnRetry.TabIndex = 3;
			this.btnRetry.Text = "Retry and continue";
			this.btnRetry.UseVisualStyleBackColor = true;
			this.btnRetry.Click += new System.EventHandler(this.btnRetry_Click);
			//
			// btnKillAndContinue
			//
			this.btnKillAndContinue.Location = new System.Drawing.Point(138, 233);
			this.btnKillAndContinue.Name = "btnKillAndContinue";
			this.btnKillAndContinue.Size = new System.Drawing.Size(190, 23);
			this.btnKillAndContinue.TabIndex = 4;
			this.btnKillAndContinue.Text = "Close above programs and continue";
			this.btnKillAndContinue.UseVisualStyleBackColor = true;
			this.btnKillAndContinue.Click += new System.EventHandler(this.btnKillAndContinue_Click);
			//
			// ProgramOverlap
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(337, 262);
			this.Controls.Add(this.btnKillAndContinue);
			this.Controls.Add(this.btnRetry);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.lstBoxOverlapingPrograms);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProgramOverlap";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Running Programs Conflict";
			this.Load += new System.EventHandler(this.ProgramOverlap_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

        }

        #endregion
    }
}
