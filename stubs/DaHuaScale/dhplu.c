/* Stand-in for an electronic scale maker's native library (dhplu.dll) and the scale: "sends" the PLU file by appending it to dhsend.log. */
#include <stdio.h>
#include <string.h>

/* Result codes: 0 sent, 1 an .ini missing, 2 IP empty, 3 PLU file missing, 4 PLU file empty,
   5 sending failed (dhsend.log can't be written). */

/* Reads the value after '=' on the first line of file that holds '=', trimmed. -1 if no file. */
static int ini_value(const char *file, char *val, size_t size)
{
    char line[1024];
    FILE *f = fopen(file, "r");
    val[0] = '\0';
    if (!f)
        return -1;
    while (fgets(line, sizeof line, f)) {
        char *p = strchr(line, '='), *e;
        if (!p)
            continue;
        p++;
        while (*p == ' ' || *p == '\t')
            p++;
        e = p + strlen(p);
        while (e > p && (e[-1] == '\n' || e[-1] == '\r' || e[-1] == ' ' || e[-1] == '\t'))
            *--e = '\0';
        snprintf(val, size, "%s", p);
        break;
    }
    fclose(f);
    return 0;
}

int dhSendPluDefault(void)
{
    char ip[256], ver[256], path[768], buf[4096];
    FILE *plu, *log;
    long size;
    size_t n;
    int lines = 0, last = '\n';

    if (ini_value("dhip.ini", ip, sizeof ip) || ini_value("dhpluversion.ini", ver, sizeof ver)
        || ini_value("dhplupathname.ini", path, sizeof path))
        return 1;
    if (!ip[0])
        return 2;
    plu = path[0] ? fopen(path, "rb") : NULL;
    if (!plu)
        return 3;
    fseek(plu, 0, SEEK_END);
    size = ftell(plu);
    rewind(plu);
    if (size <= 0) {
        fclose(plu);
        return 4;
    }
    while ((n = fread(buf, 1, sizeof buf, plu)) > 0)
        for (size_t i = 0; i < n; i++)
            if ((last = buf[i]) == '\n')
                lines++;
    if (last != '\n')
        lines++;
    rewind(plu);
    log = fopen("dhsend.log", "ab");
    if (!log) {
        fclose(plu);
        return 5;
    }
    fprintf(log, "SEND ip=%s format=%s file=%s lines=%d\n", ip, ver, path, lines);
    while ((n = fread(buf, 1, sizeof buf, plu)) > 0)
        fwrite(buf, 1, n, log);
    if (last != '\n')
        fputc('\n', log);
    fclose(plu);
    fclose(log);
    return 0;
}
