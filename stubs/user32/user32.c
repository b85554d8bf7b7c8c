/*
 * Stand-in for the Windows desktop's user32.dll, so that MilaVia's own code runs under Mono, where
 * there is no such desktop. It exports only SystemParametersInfo, as MMWin32 binds it. For
 * SPI_SETDESKWALLPAPER it does the desktop's part: it checks that the image file exists and can be
 * read, records its path as the current wallpaper in the file that the environment variable
 * USER32_STUB_WALLPAPER names (where it is set), and returns nonzero; for a file it can't read it
 * returns 0. Built by the MilaVia.Classes project as libuser32.so, the name Mono probes for
 * user32.dll.
 */
#include <stdio.h>
#include <stdlib.h>

#define SPI_SETDESKWALLPAPER 20

int SystemParametersInfo(unsigned int uiAction, unsigned int uiParam, const char *pvParam, unsigned int fWinIni)
{
  FILE *image;
  FILE *record;
  const char *recordPath = getenv("USER32_STUB_WALLPAPER");

  if (uiAction != SPI_SETDESKWALLPAPER || pvParam == NULL)
    return 0;
  image = fopen(pvParam, "rb");
  if (image == NULL)
    return 0;
  fclose(image);
  if (recordPath != NULL)
  {
    record = fopen(recordPath, "w");
    if (record == NULL)
      return 0;
    fputs(pvParam, record);
    fclose(record);
  }
  return 1;
}
