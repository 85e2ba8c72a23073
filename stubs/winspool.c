/* Stand-in for the Windows print spooler (winspool.drv): OpenPrinter, GetPrinter (level 2: the printer's
   and its driver's name, as UTF-16 in a PRINTER_INFO_2) and ClosePrinter, answered from CUPS, the driver
   name being the queue's make-and-model. Built by Stubs.csproj into libwinspool.drv.so. */
#include <cups/cups.h>
#include <iconv.h>
#include <stdint.h>
#include <string.h>

typedef struct {
    uint16_t *pServerName, *pPrinterName, *pShareName, *pPortName, *pDriverName, *pComment, *pLocation;
    void *pDevMode;
    uint16_t *pSepFile, *pPrintProcessor, *pDatatype, *pParameters;
    void *pSecurityDescriptor;
    uint32_t Attributes, Priority, DefaultPriority, StartTime, UntilTime, Status, cJobs, AveragePPM;
} PRINTER_INFO_2;

/* Converts between UTF-8 and UTF-16 into out (of size bytes, 0 to only measure); returns the bytes
   needed, with the terminating zero. */
static size_t convert(const char *to, const char *from, const char *in, size_t inlen, char *out, size_t size)
{
    char buf[4096];
    char *dst = out ? out : buf;
    size_t left = out ? size : sizeof(buf);
    int zero = strcmp(to, "UTF-8") == 0 ? 1 : 2;
    iconv_t cd = iconv_open(to, from);
    iconv(cd, (char **)&in, &inlen, &dst, &left);
    iconv_close(cd);
    size_t used = (out ? size : sizeof(buf)) - left;
    if (out)
        memset(out + used, 0, zero);
    return used + zero;
}

int32_t OpenPrinter(const uint16_t *pPrinterName, void **phPrinter, void *pDefault)
{
    size_t len = 0;
    while (pPrinterName[len])
        len++;
    char name[1024];
    convert("UTF-8", "UTF-16LE", (const char *)pPrinterName, len * 2, name, sizeof(name) - 1);
    *phPrinter = cupsGetNamedDest(CUPS_HTTP_DEFAULT, name, NULL);
    return *phPrinter != NULL;
}

int32_t GetPrinter(void *hPrinter, int32_t Level, char *pPrinter, int32_t cbBuf, int32_t *pcbNeeded)
{
    cups_dest_t *dest = hPrinter;
    *pcbNeeded = 0;
    if (dest == NULL || Level != 2)
        return 0;
    const char *model = cupsGetOption("printer-make-and-model", dest->num_options, dest->options);
    if (model == NULL)
        model = "";
    size_t nameSize = convert("UTF-16LE", "UTF-8", dest->name, strlen(dest->name), NULL, 0);
    size_t modelSize = convert("UTF-16LE", "UTF-8", model, strlen(model), NULL, 0);
    *pcbNeeded = sizeof(PRINTER_INFO_2) + nameSize + modelSize;
    if (pPrinter == NULL || cbBuf < *pcbNeeded)
        return 0;
    PRINTER_INFO_2 *info = (PRINTER_INFO_2 *)pPrinter;
    memset(info, 0, sizeof(*info));
    info->pPrinterName = (uint16_t *)(info + 1);
    convert("UTF-16LE", "UTF-8", dest->name, strlen(dest->name), (char *)info->pPrinterName, nameSize);
    info->pDriverName = (uint16_t *)((char *)info->pPrinterName + nameSize);
    convert("UTF-16LE", "UTF-8", model, strlen(model), (char *)info->pDriverName, modelSize);
    return 1;
}

int32_t ClosePrinter(void *hPrinter)
{
    if (hPrinter != NULL)
        cupsFreeDests(1, hPrinter);
    return 1;
}
