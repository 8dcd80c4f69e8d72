/* Stand-in for the device's system library coredll.dll, built into libcoredll.so beside the program,
 * where mono finds it for [DllImport("coredll.dll")]. CreateProcess starts the named program, found
 * on PATH, with the command line as its one argument. It returns nonzero when the program started
 * and 0 when it did not. The strings arrive as UTF-16. */
#include <spawn.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

extern char **environ;

/* Narrows a UTF-16 string to a new byte string; SermonTracker passes only ASCII. */
static char *narrow(const uint16_t *text)
{
	size_t length = 0;
	char *result;

	if (text == NULL)
		return NULL;
	while (text[length] != 0)
		length++;
	result = malloc(length + 1);
	for (size_t i = 0; i <= length; i++)
		result[i] = (char)text[i];
	return result;
}

int CreateProcess(const uint16_t *imageName, const uint16_t *cmdLine, void *process, void *thread,
		int inheritHandles, uint32_t create, void *environment, const uint16_t *curDir,
		void *startInfo, void *procInfo)
{
	char *image = narrow(imageName);
	char *line = narrow(cmdLine);
	char *argv[] = { image, line, NULL };
	pid_t pid;
	int failed;

	if (image == NULL)
		return 0;
	failed = posix_spawnp(&pid, image, NULL, NULL, argv, environ);
	free(image);
	free(line);
	return failed ? 0 : 1;
}

/* CreateProcess hands out no handles, so none is ever open here, and closing one fails as for a
 * handle that is not open. */
int CloseHandle(void *handle)
{
	return 0;
}
