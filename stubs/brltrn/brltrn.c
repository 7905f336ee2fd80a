/*
 * Stand-in for the Duxbury braille translator's DLL (brltrn.dll), which cannot be had here.
 * It is a plain stand-in, not a translation engine: BRLTRN_TranslateString copies the 0-ended
 * wide string through unchanged. Built with gcc for the tests, and with MinGW-w64 for the program
 * (see README); on Windows the functions take the calling convention of DllImport's default.
 */
#include <stdint.h>
#include <stdlib.h>

#ifdef _WIN32
#define BRLTRN_CALL __stdcall
#else
#define BRLTRN_CALL
#endif

int BRLTRN_CALL BRLTRN_CreateW(const uint16_t *table, const uint16_t *scan, void **handle, const uint16_t *options, const uint16_t *chitab)
{
    *handle = malloc(1);
    return *handle == NULL;
}

int BRLTRN_CALL BRLTRN_Destroy(void *handle)
{
    free(handle);
    return 0;
}

int BRLTRN_CALL BRLTRN_TranslateString(void *handle, const uint16_t *input, uint16_t *output, uint16_t outputSize, int flags, uint16_t *outputLength)
{
    uint16_t n = 0;
    if (handle == NULL || outputSize == 0)
        return 1;
    while (input[n] != 0 && n < outputSize - 1) {
        output[n] = input[n];
        n++;
    }
    output[n] = 0;
    *outputLength = n;
    return 0;
}
