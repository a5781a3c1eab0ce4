namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// The outcome of a disk space check: megabytes free on the install drive, megabytes the
    /// selection needs, and whether it fits.
    /// </summary>
    public struct DiskSpace
    {
        public double AvailableSpace;
        public double SpaceNeeded;
        public bool SpaceAvailable;
    }
}
