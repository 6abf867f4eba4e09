/*
 * Stand-in for the Windows print spooler (winspool.drv) and kernel32's GetLastError, for running
 * NurEmrMaintain under Mono on Linux: only the calls PaperSizeTest.cs makes. It answers as one
 * printer, the default printer, with the papers in the table below.
 *
 * Strings: Mono on Linux marshals CharSet.Auto / LPTStr strings as 8-bit (UTF-8) char strings,
 * not UTF-16 as on Windows, so PRINTER_INFO_5 holds char pointers here.
 */
#include <string.h>

#define DC_PAPERS        2
#define DC_PAPERSIZE     3
#define DC_PAPERNAMES    16
#define DC_ORIENTATION   17

#define PRINTER_ENUM_LOCAL        0x00000002
#define PRINTER_ATTRIBUTE_DEFAULT 0x00000004
#define PRINTER_ATTRIBUTE_LOCAL   0x00000040

#define ERROR_NOT_SUPPORTED        50
#define ERROR_INSUFFICIENT_BUFFER  122
#define ERROR_INVALID_LEVEL        124
#define ERROR_INVALID_PRINTER_NAME 1801

#define PAPER_NAME_LEN 64

static const char printer_name[] = "Default Printer";
static const char port_name[] = "LPT1:";

/* Paper kind (DMPAPER_* number), name, width and height in tenths of a millimetre. */
struct paper
{
    unsigned short kind;
    const char *name;
    int width;
    int height;
};

static const struct paper papers[] =
{
    { 9,  "A4",     2100, 2970 },
    { 8,  "A3",     2970, 4200 },
    { 11, "A5",     1480, 2100 },
    { 13, "B5",     1820, 2570 },
    { 1,  "Letter", 2159, 2794 },
};

#define PAPER_COUNT ((int)(sizeof(papers) / sizeof(papers[0])))

/* Degrees between portrait and landscape, as most laser printer drivers report it. */
#define ORIENTATION 90

struct printer_info_5
{
    const char *pPrinterName;
    const char *pPortName;
    unsigned int Attributes;
    unsigned int DeviceNotSelectedTimeout;
    unsigned int TransmissionRetryTimeout;
};

static _Thread_local unsigned int last_error;

unsigned int GetLastError(void)
{
    return last_error;
}

/* The device is this printer when named, or the default printer when no name is given. */
static int is_our_printer(const char *device)
{
    return device == NULL || device[0] == '\0' || strcmp(device, printer_name) == 0;
}

int DeviceCapabilitiesA(const char *device, const char *port, unsigned short capability,
                        void *output, const void *devmode)
{
    int i;

    if (!is_our_printer(device))
    {
        last_error = ERROR_INVALID_PRINTER_NAME;
        return -1;
    }
    switch (capability)
    {
    case DC_PAPERS:
        if (output != NULL)
        {
            unsigned short *kinds = output;
            for (i = 0; i < PAPER_COUNT; i++)
            {
                kinds[i] = papers[i].kind;
            }
        }
        return PAPER_COUNT;
    case DC_PAPERNAMES:
        if (output != NULL)
        {
            char *names = output;
            memset(names, 0, PAPER_COUNT * PAPER_NAME_LEN);
            for (i = 0; i < PAPER_COUNT; i++)
            {
                strncpy(names + i * PAPER_NAME_LEN, papers[i].name, PAPER_NAME_LEN - 1);
            }
        }
        return PAPER_COUNT;
    case DC_PAPERSIZE:
        if (output != NULL)
        {
            int *points = output;
            for (i = 0; i < PAPER_COUNT; i++)
            {
                points[i * 2] = papers[i].width;
                points[i * 2 + 1] = papers[i].height;
            }
        }
        return PAPER_COUNT;
    case DC_ORIENTATION:
        return ORIENTATION;
    default:
        last_error = ERROR_NOT_SUPPORTED;
        return -1;
    }
}

/* Level 5 only: the records first, then the strings they point to. */
int EnumPrintersW(unsigned int flags, const char *name, unsigned int level, unsigned char *buffer,
                  unsigned int size, unsigned int *needed, unsigned int *returned)
{
    struct printer_info_5 *info;
    char *strings;
    unsigned int total;

    *returned = 0;
    if (level != 5)
    {
        *needed = 0;
        last_error = ERROR_INVALID_LEVEL;
        return 0;
    }
    if (!(flags & PRINTER_ENUM_LOCAL))
    {
        *needed = 0;
        return 1;
    }
    total = sizeof(struct printer_info_5) + sizeof(printer_name) + sizeof(port_name);
    *needed = total;
    if (buffer == NULL || size < total)
    {
        last_error = ERROR_INSUFFICIENT_BUFFER;
        return 0;
    }
    info = (struct printer_info_5 *)buffer;
    strings = (char *)(buffer + sizeof(struct printer_info_5));
    memcpy(strings, printer_name, sizeof(printer_name));
    info->pPrinterName = strings;
    strings += sizeof(printer_name);
    memcpy(strings, port_name, sizeof(port_name));
    info->pPortName = strings;
    info->Attributes = PRINTER_ATTRIBUTE_DEFAULT | PRINTER_ATTRIBUTE_LOCAL;
    info->DeviceNotSelectedTimeout = 15000;
    info->TransmissionRetryTimeout = 45000;
    *returned = 1;
    return 1;
}
