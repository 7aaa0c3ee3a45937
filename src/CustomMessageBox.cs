/*
 * A fixed-size, always-on-top dialog with a message label and four buttons; each button stores its
 * index in iDialogResult and closes the form. Callers read iDialogResult once the form has closed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WelneLix
{
	public class CustomMessageBox : Form
	{
		
		
		public string strMessageBoxCaption;

        private Button firstButton;
        private Label messageLabel;
        private Button secondButton;
        private Button thirdButton;
        private Button fourthButton;

        /// <summary>
        /// Stays -1 if the form closes without any of the four buttons being pressed.
        /// </summary>
        public int iDialogResult = -1;

        private System.ComponentModel.IContainer components = null;

        public CustomMessageBox(string strMessageBoxCaption)
		{

            this.InitializeComponent();

            this.strMessageBoxCaption = strMessageBoxCaption;
			// Replaces the title that InitializeComponent sets, so it must come after that call.
			this.Text = strMessageBoxCaption;
		}
		
		private void CancelButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomMessageBox));
            this.firstButton = new System.Windows.Forms.Button();
            this.messageLabel = new System.Windows.Forms.Label();
            this.secondButton = new System.Windows.Forms.Button();
            this.thirdButton = new System.Windows.Forms.Button();
            this.fourthButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // firstButton
            // 
            this.firstButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.firstButton.BackColor = System.Drawing.Color.SteelBlue;
            this.firstButton.Font = new System.Drawing.Font(Resources.StringLookup.Get(2264), 10.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.firstButton.ForeColor = System.Drawing.Color.White;
            this.firstButton.ImageKey = Resources.StringLookup.Get(2279);
            this.firstButton.Location = new System.Drawing.Point(29, 81);
            this.firstButton.Margin = new System.Windows.Forms.Padding(4);
            this.firstButton.Name = Resources.StringLookup.Get(3845);
            this.firstButton.Size = new System.Drawing.Size(140, 41);
            this.firstButton.TabIndex = 140;
            this.firstButton.Text = Resources.StringLookup.Get(3868);
            this.firstButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.firstButton.UseVisualStyleBackColor = false;
            this.firstButton.Click += new System.EventHandler(this.FirstButton_Click);
            // 
            // messageLabel
            // 
            this.messageLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.messageLabel.AutoSize = true;
            this.messageLabel.BackColor = System.Drawing.Color.Transparent;
            this.messageLabel.Font = new System.Drawing.Font(Resources.StringLookup.Get(2264), 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.messageLabel.ForeColor = System.Drawing.Color.Black;
            this.messageLabel.Location = new System.Drawing.Point(46, 25);
            this.messageLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.messageLabel.Name = Resources.StringLookup.Get(3881);
            this.messageLabel.Size = new System.Drawing.Size(624, 23);
            this.messageLabel.TabIndex = 142;
            this.messageLabel.Text = Resources.StringLookup.Get(3894);
            // 
            // secondButton
            // 
            this.secondButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.secondButton.BackColor = System.Drawing.Color.SteelBlue;
            this.secondButton.Font = new System.Drawing.Font(Resources.StringLookup.Get(2264), 10.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.secondButton.ForeColor = System.Drawing.Color.White;
            this.secondButton.ImageKey = Resources.StringLookup.Get(2279);
            this.secondButton.Location = new System.Drawing.Point(205, 81);
            this.secondButton.Margin = new System.Windows.Forms.Padding(4);
            this.secondButton.Name = Resources.StringLookup.Get(4019);
            this.secondButton.Size = new System.Drawing.Size(140, 41);
            this.secondButton.TabIndex = 143;
            this.secondButton.Text = Resources.StringLookup.Get(4042);
            this.secondButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.secondButton.UseVisualStyleBackColor = false;
            this.secondButton.Click += new System.EventHandler(this.SecondButton_Click);
            // 
            // thirdButton
            // 
            this.thirdButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.thirdButton.BackColor = System.Drawing.Color.SteelBlue;
            this.thirdButton.Font = new System.Drawing.Font(Resources.StringLookup.Get(2264), 10.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.thirdButton.ForeColor = System.Drawing.Color.White;
            this.thirdButton.ImageKey = Resources.StringLookup.Get(2279);
            this.thirdButton.Location = new System.Drawing.Point(381, 81);
            this.thirdButton.Margin = new System.Windows.Forms.Padding(4);
            this.thirdButton.Name = Resources.StringLookup.Get(4055);
            this.thirdButton.Size = new System.Drawing.Size(140, 41);
            this.thirdButton.TabIndex = 144;
            this.thirdButton.Text = Resources.StringLookup.Get(4080);
            this.thirdButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.thirdButton.UseVisualStyleBackColor = false;
            this.thirdButton.Click += new System.EventHandler(this.ThirdButton_Click);
            // 
            // fourthButton
            // 
            this.fourthButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.fourthButton.BackColor = System.Drawing.Color.SteelBlue;
            this.fourthButton.Font = new System.Drawing.Font(Resources.StringLookup.Get(2264), 10.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fourthButton.ForeColor = System.Drawing.Color.White;
            this.fourthButton.ImageKey = Resources.StringLookup.Get(2279);
            this.fourthButton.Location = new System.Drawing.Point(548, 81);
            this.fourthButton.Margin = new System.Windows.Forms.Padding(4);
            this.fourthButton.Name = Resources.StringLookup.Get(4095);
            this.fourthButton.Size = new System.Drawing.Size(140, 41);
            this.fourthButton.TabIndex = 145;
            this.fourthButton.Text = Resources.StringLookup.Get(4126);
            this.fourthButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.fourthButton.UseVisualStyleBackColor = false;
            this.fourthButton.Click += new System.EventHandler(this.FourthButton_Click);
            // 
            // CustomMessageBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(717, 138);
            this.Controls.Add(this.fourthButton);
            this.Controls.Add(this.thirdButton);
            this.Controls.Add(this.secondButton);
            this.Controls.Add(this.messageLabel);
            this.Controls.Add(this.firstButton);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject(Resources.StringLookup.Get(3105))));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(735, 185);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(735, 185);
            this.Name = Resources.StringLookup.Get(4149);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = Resources.StringLookup.Get(4182);
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void FirstButton_Click(object sender, EventArgs e)
        {
            // Indexes run 0 to 3 left to right, following the button X positions 29, 205, 381 and
            // 548.
            iDialogResult = 0;
            Close();
        }

        private void SecondButton_Click(object sender, EventArgs e)
        {
            iDialogResult = 1;
            Close();
        }

        private void ThirdButton_Click(object sender, EventArgs e)
        {
            iDialogResult = 2;
            Close();
        }

        private void FourthButton_Click(object sender, EventArgs e)
        {
            iDialogResult = 3;
            Close();
        }
    }
}
