/*
 * Stand-in for Windows' window manager (user32.dll), which doesn't exist here, as far as the
 * browser stand-in and the Latency Simulator use it: CreateWindowEx records a window by its
 * parent and class, and FindWindowEx finds a recorded child again.
 */
#include <stdint.h>
#include <string.h>

#define MAX_WINDOWS 1024
#define FIRST_HANDLE 0x10000

static struct { intptr_t parent; char class_name[256]; } windows[MAX_WINDOWS];
static int window_count;

intptr_t CreateWindowEx(int ex_style, const char *class_name, const char *window_name, int style,
                        int x, int y, int width, int height,
                        intptr_t parent, intptr_t menu, intptr_t instance, void *param)
{
    if (window_count == MAX_WINDOWS || class_name == NULL)
        return 0;
    windows[window_count].parent = parent;
    strncpy(windows[window_count].class_name, class_name, sizeof windows[0].class_name - 1);
    return FIRST_HANDLE + window_count++;
}

intptr_t FindWindowEx(intptr_t parent, intptr_t child_after, const char *class_name, const char *window_name)
{
    int i = child_after == 0 ? 0 : (int)(child_after - FIRST_HANDLE) + 1;
    for (; i >= 0 && i < window_count; i++)
        if (windows[i].parent == parent && (class_name == NULL || strcmp(windows[i].class_name, class_name) == 0))
            return FIRST_HANDLE + i;
    return 0;
}
