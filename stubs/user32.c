/* Stand-in for Windows' user32.dll, so the manager runs under Mono on Linux.
   MessageBox prints its caption and text and answers IDOK, as if OK were pressed. */
#include <stdio.h>

int MessageBox(void *wnd, const char *text, const char *caption, unsigned type)
{
    printf("[%s] %s\n", caption, text);
    fflush(stdout);
    return 1;
}

int AllowSetForegroundWindow(int pid)
{
    return 1;
}
