/*
 * Stand-in for pssver.dll, which asks the machine's ROM what platform this is. The answers come
 * from the IXVEVO_ROM file (see rom.h): the flags NAS, iSCSI, ASM, SmartArray, PrintAppliance,
 * DPSS and ClusteredGateway (nonzero is true), ProductId, PlatformName and DllVersion. Strings are
 * written as 1-byte chars into the caller's 255-char buffer.
 */
#include "rom.h"

static int flag(const char *key, int *out)
{
	char value[64];
	int rc = romValue(key, value, sizeof value);
	if (rc == RC_OK)
		out[0] = atoi(value);
	return rc;
}

static int text(const char *key, char *out)
{
	return romValue(key, out, 255);
}

int IsNasPlatform(int *isNasBox) { return flag("NAS", isNasBox); }
int IsIscsiPlatform(int *isIscsi) { return flag("iSCSI", isIscsi); }
int IsAsmPlatform(int *isAsm) { return flag("ASM", isAsm); }
int IsSmartarrayPlatform(int *isSmartarray) { return flag("SmartArray", isSmartarray); }
int IsPrintAppliancePlatform(int *isPrintAppliance) { return flag("PrintAppliance", isPrintAppliance); }
int IsDPSSPlatform(int *isDPSS) { return flag("DPSS", isDPSS); }
int IsClusteredGatewayPlatform(int *isClusteredGateway) { return flag("ClusteredGateway", isClusteredGateway); }
int GetVersionOfDll(char *version) { return text("DllVersion", version); }
int GetPlatformName(char *name) { return text("PlatformName", name); }
int GetProductId(char *value) { return text("ProductId", value); }
