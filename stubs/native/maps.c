/*
 * Stand-in for maps.dll, which maps the ROM's identity to names. isRebrandedPlatform answers the
 * Rebranded value of the IXVEVO_ROM file (see rom.h), or -1 when it cannot be read;
 * mapProductIdToPlatformName answers the "Platform.<ProductId>" value as a malloc'd string, or
 * NULL for an unknown id.
 */
#include "rom.h"

int isRebrandedPlatform(void)
{
	char value[64];
	if (romValue("Rebranded", value, sizeof value) != RC_OK)
		return -1;
	return atoi(value);
}

char *mapProductIdToPlatformName(const char *strParProductId)
{
	char key[300], value[256];
	if (strParProductId == NULL)
		return NULL;
	snprintf(key, sizeof key, "Platform.%s", strParProductId);
	if (romValue(key, value, sizeof value) != RC_OK)
		return NULL;
	return strdup(value);
}
