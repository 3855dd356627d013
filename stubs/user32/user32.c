/* Stand-in for the Windows desktop's user32.dll: only SystemParametersInfo, for setting the
 * desktop wallpaper. It prints the wallpaper's path and keeps it in ~/.wallpaper. */
#include <stdio.h>
#include <stdlib.h>

#define SPI_SETDESKWALLPAPER 0x14

int SystemParametersInfo(unsigned int uiAction, unsigned int uiParam, const char *pvParam, unsigned int fWinIni)
{
    char path[4096];
    FILE *file;
    (void)uiParam;
    (void)fWinIni;
    if (uiAction != SPI_SETDESKWALLPAPER || pvParam == NULL)
        return 0;
    printf("wallpaper: %s\n", pvParam);
    fflush(stdout);
    snprintf(path, sizeof path, "%s/.wallpaper", getenv("HOME") ? getenv("HOME") : ".");
    file = fopen(path, "w");
    if (file == NULL)
        return 0;
    fprintf(file, "%s\n", pvParam);
    fclose(file);
    return 1;
}
