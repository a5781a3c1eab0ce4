/*
 * Adds grey hint text to a text box, which Windows shows while the box is empty. Setting
 * WatermarkText stores the text and sends it straight to the native edit control as a cue banner.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SourceCode.SetupManager.UI.Controls
{
    public class WatermarkTextBox : TextBox
    {
        private const uint ECM_FIRST = 0x1500;
        /// <summary>
        /// Evaluates to 0x1501, the Windows edit-control message that sets the cue banner.
        /// </summary>
        private const uint EM_SETCUEBANNER = ECM_FIRST + 1;

        private System.ComponentModel.IContainer components = null;

        private string watermarkText;
        public string WatermarkText
        {
            get
            {
                return watermarkText;
            }
            set
            {
                watermarkText = value;
                SetWatermark(watermarkText);
            }
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, uint wParam, [MarshalAs(UnmanagedType.LPWStr)] string lParam);

        private void SetWatermark(string watermarkText)
        {
            // Reading Handle creates the native window if it does not exist yet. A wParam of 0
            // hides the banner while the box has focus.
            SendMessage(Handle, EM_SETCUEBANNER, 0, watermarkText);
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
            components = new System.ComponentModel.Container();
        }
    }
}
