/* Stand-in for Windows' user32.dll and dwmapi.dll, so the installer window opens under Mono.
   Built as libuser32.so and libdwmapi.so; each call does nothing and reports success. */
#include <stdint.h>
int ReleaseCapture(void) { return 1; }
intptr_t SendMessage(intptr_t window, int message, intptr_t wparam, intptr_t lparam) { return 0; }
int DwmSetWindowAttribute(intptr_t window, int attribute, int *value, int size) { return 0; }
int DwmExtendFrameIntoClientArea(intptr_t window, void *margins) { return 0; }
