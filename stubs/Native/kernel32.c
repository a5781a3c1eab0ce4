/*
 * Stands in for kernel32.dll's GetDiskFreeSpaceEx (Windows API), which Config.CheckDiskSpace calls
 * through P/Invoke before an install or upgrade; Mono has no kernel32. Mono's own config maps
 * kernel32.dll to the runtime's own symbols, so the stand-in is built as a shared library
 * (gcc -shared -fPIC -o libkernel32.so kernel32.c) and loaded into Setup with LD_PRELOAD, which
 * puts its symbol where Mono looks. It reads the drive's figures with statvfs, as Windows reads
 * the volume's, and fails (returns 0) where statvfs fails.
 */
#include <sys/statvfs.h>

int GetDiskFreeSpaceEx(const char *directory, unsigned long long *freeBytesAvailable,
    unsigned long long *totalNumberOfBytes, unsigned long long *totalNumberOfFreeBytes)
{
    struct statvfs volume;
    if (directory == 0 || statvfs(directory, &volume) != 0)
    {
        return 0;
    }
    *freeBytesAvailable = (unsigned long long)volume.f_bavail * volume.f_frsize;
    *totalNumberOfBytes = (unsigned long long)volume.f_blocks * volume.f_frsize;
    *totalNumberOfFreeBytes = (unsigned long long)volume.f_bfree * volume.f_frsize;
    return 1;
}
