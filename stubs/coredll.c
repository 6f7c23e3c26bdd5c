/* Stand-in for coredll.dll, the terminal's (Windows CE) keyboard API: keybd_event prints each key
   event on standard output instead of sending it to a device, and VkKeyScanW gives the key that
   types a character on a US keyboard. Built by gcc into libcoredll.so. */
#include <stdio.h>

void keybd_event(unsigned char bVk, unsigned char bScan, int dwFlags, int dwExtraInfo)
{
    printf("Key: vk=%d flags=%d\n", bVk, dwFlags);
    fflush(stdout);
}

static const char plain[] = "0123456789 ;=,-./`[\\]'";
static const char shifted[] = ")!@#$%^&*( :+<_>?~{|}\"";
static const unsigned char keys[] = "0123456789 \xBA\xBB\xBC\xBD\xBE\xBF\xC0\xDB\xDC\xDD\xDE";

/* Low byte: the virtual key code; 0x100: shift is needed; -1: no key types the character. */
short VkKeyScanW(unsigned short ch)
{
    int i;
    if (ch >= 'a' && ch <= 'z') { return ch - 'a' + 'A'; }
    if (ch >= 'A' && ch <= 'Z') { return ch | 0x100; }
    for (i = 0; plain[i] != 0; i++)
    {
        if (ch == plain[i]) { return keys[i]; }
        if (ch == shifted[i]) { return keys[i] | 0x100; }
    }
    return -1;
}
