/* Stand-in for coredll.dll, the terminal's (Windows CE) keyboard API: keybd_event prints each key
   event on standard output instead of sending it to a device. Built by gcc into libcoredll.so. */
#include <stdio.h>

void keybd_event(unsigned char bVk, unsigned char bScan, int dwFlags, int dwExtraInfo)
{
    printf("Key: vk=%d flags=%d\n", bVk, dwFlags);
    fflush(stdout);
}
