using System;
using System.Drawing.Drawing2D;

namespace SourceCode.SetupManager
{
    /// <summary>
    /// The progress bar of the start-up window and the configuration and patch progress panels:
    /// the installer's bar with a choice of shading direction and of text shadow opacity.
    /// </summary>
    public class XpProgressBar : SourceCode.Install.Windows.Controls.XpProgressBar
    {
        private GradientMode _gradientStyle = GradientMode.Vertical;

        public GradientMode GradientStyle
        {
            get { return _gradientStyle; }
            set
            {
                _gradientStyle = value;
                BarGradient = value == GradientMode.Horizontal ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical;
                Invalidate();
            }
        }

        /// <summary>Opacity (0-255) of the text shadow.</summary>
        public int TextShadowAlpha
        {
            get { return ShadowAlpha; }
            set
            {
                ShadowAlpha = Math.Max(0, Math.Min(255, value));
                Invalidate();
            }
        }
    }
}
