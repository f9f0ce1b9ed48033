/*
 * Stand-in for a piece of Windows' own path handling that Mono's MONO_IOMAP=all leaves out: a
 * working folder given with a trailing backslash ("\x\y\") is accepted, as Windows accepts it;
 * Mono hands it to chdir with the backslash still on. Preloaded (LD_PRELOAD) into Mono by the
 * start script and the tests; every other chdir goes through unchanged.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <string.h>

int chdir(const char *path)
{
	static int (*realChdir)(const char *);
	char trimmed[4096];
	size_t n = path ? strlen(path) : 0;

	if (realChdir == NULL)
		realChdir = (int (*)(const char *))dlsym(RTLD_NEXT, "chdir");
	if (n < 2 || n >= sizeof trimmed || path[n - 1] != '\\')
		return realChdir(path);
	memcpy(trimmed, path, n + 1);
	while (n > 1 && trimmed[n - 1] == '\\')
		trimmed[--n] = '\0';
	return realChdir(trimmed);
}
