/*
 * Stand-in for the machine's ROM (a device), shared by the pssver.dll and maps.dll stand-ins:
 * romValue reads the plain "key=value" lines of the file named by IXVEVO_ROM and copies the
 * value of key into buf. It answers 0, or RC_E_HARDWARECFG when the file or the key is missing.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define RC_OK 0
#define RC_E_HARDWARECFG 101

static int romValue(const char *key, char *buf, size_t size)
{
	const char *path = getenv("IXVEVO_ROM");
	char line[512];
	size_t keyLen = strlen(key);
	int rc = RC_E_HARDWARECFG;
	FILE *f;

	if (path == NULL || (f = fopen(path, "r")) == NULL)
		return RC_E_HARDWARECFG;
	while (fgets(line, sizeof line, f) != NULL)
	{
		if (strncmp(line, key, keyLen) != 0 || line[keyLen] != '=')
			continue;
		line[strcspn(line, "\r\n")] = '\0';
		snprintf(buf, size, "%s", line + keyLen + 1);
		rc = RC_OK;
		break;
	}
	fclose(f);
	return rc;
}
