/*
 * Stand-in for the parts of Windows itself (kernel32, advapi32, user32, mpr) that the utility
 * library calls; the build makes one library of it for each of those DLL names. Privileges are
 * granted. ExitWindowsEx and MoveFileExA record the request as a line in the file named by
 * IXVEVO_HOST_LOG and answer TRUE: nothing restarts and nothing is deleted.
 * WNetAddConnection2A succeeds when the remote name, mapped as Mono maps it, is a folder here,
 * else answers 67 (bad net name); a local device name needs the disk or print resource type, else
 * 66 (bad device type). WNetCancelConnection2 succeeds for a connected name (the local device name
 * where one was given, else the remote name), else 2250.
 */
#include <stdarg.h>
#include <stdio.h>
#include <sys/stat.h>
#include "hostpath.h"

#define ERROR_BAD_DEV_TYPE 66
#define ERROR_BAD_NET_NAME 67
#define RESOURCETYPE_ANY 0
#define ERROR_NOT_CONNECTED 2250
#define MAX_CONNECTIONS 16

typedef struct
{
	int dwScope, dwType, dwDisplayType, dwUsage;
	char *lpLocalName, *lpRemoteName, *lpComment, *lpProvider;
} NETRESOURCEA;

static char *connections[MAX_CONNECTIONS];

static void hostLog(const char *format, ...)
{
	const char *path = getenv("IXVEVO_HOST_LOG");
	va_list args;
	FILE *f;
	if (path == NULL || (f = fopen(path, "a")) == NULL)
		return;
	va_start(args, format);
	vfprintf(f, format, args);
	va_end(args);
	fputc('\n', f);
	fclose(f);
}

/* kernel32 */
void *GetCurrentProcess(void) { return (void *)-1; }
int CloseHandle(void *hObject) { return 1; }

int MoveFileExA(const char *lpExistingFileName, const char *lpNewFileName, int dwFlags)
{
	hostLog("MoveFileExA %s -> %s flags=%d", lpExistingFileName, lpNewFileName ? lpNewFileName : "(delete)", dwFlags);
	return 1;
}

/* advapi32 */
int OpenProcessToken(void *processHandle, int desiredAccess, void **tokenHandle)
{
	*tokenHandle = (void *)1;
	return 1;
}

int LookupPrivilegeValue(const char *lpSystemName, const char *lpName, long long *lpLuid)
{
	*lpLuid = 19;
	return 1;
}

int AdjustTokenPrivileges(void *tokenHandle, int disableAllPrivileges, void *newState, int bufferLength, void *previousState, void *returnLength)
{
	return 1;
}

/* user32 */
int ExitWindowsEx(unsigned int uFlags, unsigned int dwReason)
{
	hostLog("ExitWindowsEx flags=0x%x reason=0x%x", uFlags, dwReason);
	return 1;
}

/* mpr */
int WNetAddConnection2A(NETRESOURCEA *lpNetResource, const char *lpPassword, const char *lpUsername, int dwFlags)
{
	struct stat st;
	char *mapped;
	int i, ok;
	if (lpNetResource == NULL || lpNetResource->lpRemoteName == NULL)
		return ERROR_BAD_NET_NAME;
	if (lpNetResource->lpLocalName != NULL && *lpNetResource->lpLocalName && lpNetResource->dwType == RESOURCETYPE_ANY)
		return ERROR_BAD_DEV_TYPE;
	mapped = mapPath(lpNetResource->lpRemoteName);
	ok = stat(mapped, &st) == 0 && S_ISDIR(st.st_mode);
	free(mapped);
	if (!ok)
		return ERROR_BAD_NET_NAME;
	for (i = 0; i < MAX_CONNECTIONS; i++)
		if (connections[i] == NULL)
		{
			connections[i] = strdup(lpNetResource->lpLocalName != NULL && *lpNetResource->lpLocalName ? lpNetResource->lpLocalName : lpNetResource->lpRemoteName);
			break;
		}
	return 0;
}

int WNetCancelConnection2(const char *lpName, int dwFlags, int fForce)
{
	int i;
	for (i = 0; i < MAX_CONNECTIONS; i++)
		if (connections[i] != NULL && lpName != NULL && strcmp(connections[i], lpName) == 0)
		{
			free(connections[i]);
			connections[i] = NULL;
			return 0;
		}
	return ERROR_NOT_CONNECTED;
}
