/* Stand-in for the printer maker's native TagPrint_DLL.dll and for the USB printer behind it, with
 * only the entry points that Program.cs calls. The printer is a file: the one named by the
 * environment variable TAGPRINT_USB (default TagPrint_USB.prn in the working folder). Its reply is
 * what "<printer file>.reply" holds; reading the reply empties that file. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define ERR_PortClosed 102
#define ERR_FormFileNotFound 103
#define MAX_REPLY 2047

static FILE *printer;
static char printerPath[4096];
static char *fileName;
static char *tagData;

static void keep(char **value, const char *text)
{
    free(*value);
    *value = strdup(text ? text : "");
}

static int append(const char *text, size_t length)
{
    if (!printer) return ERR_PortClosed;
    fwrite(text, 1, length, printer);
    fflush(printer);
    return 0;
}

/* Every port name opens the one printer file, for appending. */
int setPrintPort(const char *port)
{
    const char *path = getenv("TAGPRINT_USB");
    snprintf(printerPath, sizeof printerPath, "%s", path && *path ? path : "TagPrint_USB.prn");
    if (printer) fclose(printer);
    printer = fopen(printerPath, "a");
    return printer ? 0 : ERR_PortClosed;
}

int setFileName(const char *name)
{
    keep(&fileName, name);
    return 0;
}

int setTagDts(const char *data)
{
    keep(&tagData, data);
    return 0;
}

int SendStr(const char *text)
{
    return append(text, strlen(text));
}

int ReadResponse(char *buffer)
{
    char path[sizeof printerPath + 8];
    size_t length = 0;
    FILE *reply;
    snprintf(path, sizeof path, "%s.reply", printerPath);
    if ((reply = fopen(path, "rb"))) {
        length = fread(buffer, 1, MAX_REPLY, reply);
        fclose(reply);
        truncate(path, 0);
    }
    buffer[length] = '\0';
    return 0;
}

/* Sends the form file's content, then the tag data, and hands back the printer's reply. */
int TagPrint(char *result)
{
    char chunk[4096];
    size_t length;
    FILE *form;
    if (!printer) return ERR_PortClosed;
    if (!(form = fileName ? fopen(fileName, "rb") : NULL)) return ERR_FormFileNotFound;
    while ((length = fread(chunk, 1, sizeof chunk, form)) > 0) append(chunk, length);
    fclose(form);
    if (tagData) append(tagData, strlen(tagData));
    return ReadResponse(result);
}
