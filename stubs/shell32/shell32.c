/* Stand-in for Windows' shell32.dll, which does not exist here: the build turns it into
 * libshell32.so beside Saturn.exe, where Mono finds it for [DllImport("shell32.dll")].
 * ShellExecute opens nothing; it writes one line with the operation, the file and the show
 * value, to standard output or appended to the file that SHELL32_STUB_LOG names, and returns
 * a success value (above 32) as the real call does when it has started the program. */
#include <stdio.h>
#include <stdlib.h>

void *ShellExecute(void *hwnd, const char *operation, const char *file,
                   const char *parameters, const char *directory, int show)
{
    const char *log = getenv("SHELL32_STUB_LOG");
    FILE *out = log ? fopen(log, "a") : stdout;
    (void)hwnd;
    (void)parameters;
    (void)directory;
    if (out == NULL)
        return (void *)2; /* ERROR_FILE_NOT_FOUND */
    fprintf(out, "%s %s %d\n", operation ? operation : "", file ? file : "", show);
    if (out == stdout)
        fflush(out);
    else
        fclose(out);
    return (void *)42;
}
