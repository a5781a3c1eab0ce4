namespace SourceCode.SetupManager
{
    /// <summary>
    /// The direction the bar of an XpProgressBar is shaded in.
    /// </summary>
    public enum GradientMode
    {
        Vertical,
        Horizontal
    }
}
