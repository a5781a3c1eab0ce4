/*
 * Stands in for shfolder.dll's SHGetFolderPath (Windows shell), which Install.getPubDesktop calls
 * through P/Invoke to find the public desktop whose shortcuts an install backs up. Built as
 * libshfolder.so (gcc -shared -fPIC -o libshfolder.so shfolder.c) into a folder on
 * LD_LIBRARY_PATH, where Mono finds it for "shfolder.dll". The common desktop is where Windows
 * keeps it, the Public profile's Desktop under the system drive (%PUBLIC%, else
 * %SystemDrive%\Users\Public), and like on Windows it is there: it is made when missing. Other
 * folders are not known: E_FAIL, as for a folder Windows doesn't have.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

#define CSIDL_COMMON_DESKTOPDIRECTORY 0x0019
#define MAX_PATH 260
#define E_FAIL ((int)0x80004005)

int SHGetFolderPath(void *owner, int folder, void *token, int flags, char *path)
{
    char profile[MAX_PATH];
    const char *pub = getenv("PUBLIC");
    const char *drive = getenv("SystemDrive");
    if ((folder & 0xff) != CSIDL_COMMON_DESKTOPDIRECTORY || path == 0)
    {
        return E_FAIL;
    }
    if (pub != 0 && *pub != 0)
    {
        snprintf(profile, sizeof(profile), "%s", pub);
    }
    else if (drive != 0 && *drive != 0)
    {
        snprintf(profile, sizeof(profile), "%s/Users/Public", drive);
    }
    else
    {
        return E_FAIL;
    }
    if (snprintf(path, MAX_PATH, "%s/Desktop", profile) >= MAX_PATH)
    {
        path[0] = 0;
        return E_FAIL;
    }
    /* The profile's folders exist on Windows; here they are made as they are asked for. */
    for (char *slash = strchr(path + 1, '/'); ; slash = strchr(slash + 1, '/'))
    {
        if (slash != 0)
        {
            *slash = 0;
        }
        mkdir(path, 0755);
        if (slash == 0)
        {
            break;
        }
        *slash = '/';
    }
    return 0;
}
