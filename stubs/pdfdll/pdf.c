/*
 * Stand-in for pdf.dll, the PDF2TXT text converter that PdfToWordConverter's MainWindow declares
 * and no registry serves: its six functions, handing the work on to Debian's pdftotext
 * (poppler-utils). stubs/tools/layout.d/pdf.sh builds it beside the program as pdf.dll.
 * The converters return 0 on success and -1 on failure; the program does not read them.
 */
#include <spawn.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/wait.h>

extern char **environ;

/* The settings, kept from one call to the next. No licence code is needed here. */
static char pageSeparator[256];
static char licenseCode[256];
static int getDocumentSummary;
static int txtFormat;

void SetPageSeparator(const char *separator) { snprintf(pageSeparator, sizeof pageSeparator, "%s", separator ? separator : ""); }
void PDF2TXTSetLicenseCode(const char *key) { snprintf(licenseCode, sizeof licenseCode, "%s", key ? key : ""); }
void SetGetDocumentSummary(int isGetSummary) { getDocumentSummary = isGetSummary; }
int SetTXTFormat(int formatTXTFile) { txtFormat = formatTXTFile; return 0; }

/* Runs pdftotext with args, then puts the page separator between the pages of txt in place of
   the form feeds that end them. */
static int convert(char **args, const char *txt)
{
    pid_t pid;
    int status;
    if (posix_spawnp(&pid, "pdftotext", NULL, NULL, args, environ) != 0
        || waitpid(pid, &status, 0) != pid || !WIFEXITED(status) || WEXITSTATUS(status) != 0)
        return -1;

    FILE *f = fopen(txt, "rb");
    if (!f)
        return -1;
    fseek(f, 0, SEEK_END);
    long size = ftell(f);
    rewind(f);
    char *text = size >= 0 ? malloc(size + 1) : NULL;
    size = text ? (long)fread(text, 1, size, f) : -1;
    fclose(f);
    if (size < 0 || !(f = fopen(txt, "wb"))) {
        free(text);
        return -1;
    }
    for (long i = 0; i < size; i++) {
        if (text[i] != '\f')
            fputc(text[i], f);
        else if (i + 1 < size)
            fprintf(f, "%s\n", pageSeparator);
    }
    free(text);
    return fclose(f) == 0 ? 0 : -1;
}

/* The whole text, plain. */
int PDF2TXT(const char *pdfFileName, const char *txtFileName)
{
    char *args[] = { "pdftotext", "-enc", "UTF-8", (char *)pdfFileName, (char *)txtFileName, NULL };
    return convert(args, txtFileName);
}

/* Pages iFirstPage to iLastPage (0: from the first, to the last) with their layout kept; the
   passwords, when given, are passed on. */
int PDF2TXTEx(const char *lpPDFName, const char *lpTXTName, int iFirstPage, int iLastPage,
              const char *ownerPWD, const char *userPWD)
{
    char first[16], last[16];
    char *args[16] = { "pdftotext", "-layout", "-enc", "UTF-8" };
    int n = 4;
    snprintf(first, sizeof first, "%d", iFirstPage);
    snprintf(last, sizeof last, "%d", iLastPage);
    if (iFirstPage > 0) { args[n++] = "-f"; args[n++] = first; }
    if (iLastPage > 0) { args[n++] = "-l"; args[n++] = last; }
    if (ownerPWD && *ownerPWD) { args[n++] = "-opw"; args[n++] = (char *)ownerPWD; }
    if (userPWD && *userPWD) { args[n++] = "-upw"; args[n++] = (char *)userPWD; }
    args[n++] = (char *)lpPDFName;
    args[n++] = (char *)lpTXTName;
    args[n] = NULL;
    return convert(args, lpTXTName);
}
