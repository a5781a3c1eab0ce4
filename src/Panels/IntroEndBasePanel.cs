/*
 * A base for intro and end panels, with the common 551x370 size and the inherited heading moved
 * down to (30, 105).
 */
namespace SourceCode.SetupManager.Panels
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class IntroEndBasePanel : BasePanel
    {
        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The sizes are applied again after the designer code runs.
        /// </summary>
        public IntroEndBasePanel()
        {
            this.InitializeComponent();
            this.MaximumSize = new Size(551, 370);
            this.MinimumSize = new Size(551, 370);
            this.Size = new Size(551, 370);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
			this.lblHeading.Location = new Point(30, 105);
			this.lblHeading.Margin = new Padding(4, 0, 4, 0);
			// 
			// IntroEndBasePanel
			// 
			this.AutoScaleMode = AutoScaleMode.None;
			this.BackColor = Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
			this.Font = new Font("Verdana", 8.25F);
			this.ForeColor = Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.Name = "IntroEndBasePanel";
			this.ResumeLayout(false);
			this.PerformLayout();
        }

        #endregion
    }
}
