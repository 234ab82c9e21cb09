/* Stand-in for the two calls the project makes into Windows' user32.dll. Mono loads this as
 * libuser32.so from beside the program for DllImport("user32.dll"). There are no Win32 windows
 * on this machine: FindWindow finds none, and ShowWindow has nothing to show. */
#include <stddef.h>

void *FindWindow(const char *className, const char *windowName)
{
    (void)className;
    (void)windowName;
    return NULL;
}

int ShowWindow(void *window, int command)
{
    (void)window;
    (void)command;
    return 0;
}
