/*
 * Path mapping shared by the native stand-ins: a rooted backslash path ("\tmp\x", "\\srv\share\x")
 * is read as Mono's MONO_IOMAP=all reads it ("/tmp/x", "/srv/share/x"); any other path is left
 * as it is. The answer is malloc'd.
 */
#include <stdlib.h>
#include <string.h>

static char *mapPath(const char *path)
{
	char *mapped, *p;
	if (path[0] != '\\')
		return strdup(path);
	while (path[1] == '\\')
		path++;
	mapped = strdup(path);
	for (p = mapped; *p; p++)
		if (*p == '\\')
			*p = '/';
	return mapped;
}
