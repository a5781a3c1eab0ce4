namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// The short name the Windows checks log through; their lines go into the setup trace.
    /// </summary>
    public static class Log
    {
        public static void Write(string message, params object[] args)
        {
            SC_Trace.Write(message, args);
        }
    }
}
