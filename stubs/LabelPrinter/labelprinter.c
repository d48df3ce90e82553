/* Stand-in for a label printer maker's native library (LabelPrinter.dll) and the label printer: each call writes one command line to label-<name>.txt. */
#include <stdarg.h>
#include <stdio.h>

/* Every call returns 0 on success and -1 when no printer is open (or the file can't be opened). */
static FILE *out;

static int put(const char *fmt, ...) __attribute__((format(printf, 1, 2)));

static int put(const char *fmt, ...)
{
    va_list ap;
    if (!out)
        return -1;
    va_start(ap, fmt);
    vfprintf(out, fmt, ap);
    va_end(ap);
    fputc('\n', out);
    fflush(out);
    return 0;
}

int lp_open(const char *name)
{
    char path[512];
    if (out)
        fclose(out);
    out = NULL;
    if (!name || !*name)
        return -1;
    snprintf(path, sizeof path, "label-%s.txt", name);
    out = fopen(path, "a");
    if (!out)
        return -1;
    return put("OPEN \"%s\"", name);
}

int lp_setup(int width, int height, int gap)
{
    if (put("SIZE %d mm,%d mm", width, height))
        return -1;
    return put("GAP %d mm", gap);
}

int lp_clear(void)
{
    return put("CLS");
}

int lp_text(int x, int y, int size, const char *text)
{
    return put("TEXT %d,%d,%d,\"%s\"", x, y, size, text ? text : "");
}

int lp_barcode(int x, int y, int height, int readable, const char *content)
{
    return put("BARCODE %d,%d,128,%d,%d,\"%s\"", x, y, height, readable, content ? content : "");
}

int lp_qrcode(int x, int y, const char *content)
{
    return put("QRCODE %d,%d,\"%s\"", x, y, content ? content : "");
}

int lp_print(int copies)
{
    return put("PRINT %d", copies);
}

int lp_close(void)
{
    int r = put("CLOSE");
    if (out)
        fclose(out);
    out = NULL;
    return r;
}
