/*
 * Stand-in for DebugLog.dll, the outside logging library. Each add*Event call appends one line
 * "time severity module: data" to the file named by IXVEVO_DEBUGLOG and answers 1, or -1 when the
 * file cannot be written.
 */
#include <stdio.h>
#include <stdlib.h>
#include <time.h>

static int addEvent(const char *severity, const char *moduleName, const char *logData)
{
	const char *path = getenv("IXVEVO_DEBUGLOG");
	char stamp[32];
	time_t now = time(NULL);
	FILE *f;

	if (path == NULL || (f = fopen(path, "a")) == NULL)
		return -1;
	strftime(stamp, sizeof stamp, "%Y-%m-%d %H:%M:%S", localtime(&now));
	fprintf(f, "%s %s %s: %s\n", stamp, severity, moduleName ? moduleName : "", logData ? logData : "");
	fclose(f);
	return 1;
}

int addInformationEvent(const char *moduleName, const char *szTypes, const char *logData)
{
	return addEvent("Information", moduleName, logData);
}

int addWarningEvent(const char *moduleName, const char *szTypes, const char *logData)
{
	return addEvent("Warning", moduleName, logData);
}

int addErrorEvent(const char *moduleName, const char *szTypes, const char *logData)
{
	return addEvent("Error", moduleName, logData);
}
