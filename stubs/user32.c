/* Stand-in for Windows' user32.dll, so the manager and its helper run under Mono on Linux.
   MessageBox prints its caption and text and answers IDOK, as if OK were pressed.
   Notepad is the file that the environment variable NOTEPAD names: its window is there while
   that file exists, and WM_GETTEXT reads the file's text. */
#include <stdio.h>
#include <stdlib.h>
#include <unistd.h>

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

void *FindWindow(const char *className, const char *windowName)
{
    const char *path = getenv("NOTEPAD");
    return path && access(path, F_OK) == 0 ? (void *)1 : NULL;
}

void *FindWindowEx(void *parent, void *childAfter, const char *className, const char *windowName)
{
    return parent;
}

int SendMessage(void *wnd, unsigned msg, int wParam, char *lParam)
{
    FILE *f = msg == 0x000D ? fopen(getenv("NOTEPAD"), "r") : NULL;
    int n;
    if (!f)
    {
        return 0;
    }
    n = fread(lParam, 1, wParam - 1, f);
    lParam[n] = 0;
    fclose(f);
    return n;
}
