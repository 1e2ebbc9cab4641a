/* Stand-in for the two ini-file calls of Windows' kernel32 that FormLogin makes (GetPrivateProfileString,
 * WritePrivateProfileString), for Mono on Linux, where kernel32 does not exist. Built into
 * libkernel32ini.so by src/K3CloudInterface.csproj; src/App.config maps "kernel32" to it.
 * Files hold "[section]" lines and "key=value" lines. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static char *trim(char *s)
{
    char *end;
    while (*s == ' ' || *s == '\t') s++;
    end = s + strlen(s);
    while (end > s && (end[-1] == '\n' || end[-1] == '\r' || end[-1] == ' ' || end[-1] == '\t')) *--end = 0;
    return s;
}

/* Copies the value of key in section (or def) into ret, at most size - 1 characters; returns the length copied. */
int GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret, int size, const char *file)
{
    char line[1024], current[256] = "";
    const char *found = def ? def : "";
    char *value = NULL;
    FILE *f = fopen(file, "r");
    while (f && fgets(line, sizeof line, f)) {
        char *s = trim(line), *eq;
        if (*s == '[') {
            snprintf(current, sizeof current, "%.*s", (int)strcspn(s + 1, "]"), s + 1);
        } else if ((eq = strchr(s, '=')) && strcmp(current, section) == 0) {
            *eq = 0;
            if (strcmp(trim(s), key) == 0) { value = strdup(trim(eq + 1)); break; }
        }
    }
    if (f) fclose(f);
    if (value) found = value;
    if (size <= 0) { free(value); return 0; }
    snprintf(ret, size, "%s", found);
    free(value);
    return (int)strlen(ret);
}

/* Sets key in section to val, adding the section or the key where missing; returns non-zero on success. */
long WritePrivateProfileString(const char *section, const char *key, const char *val, const char *file)
{
    char line[1024], current[256] = "", *out = NULL;
    size_t length = 0;
    int insection = 0, written = 0;
    FILE *f = fopen(file, "r"), *mem = open_memstream(&out, &length);
    while (f && fgets(line, sizeof line, f)) {
        char copy[1024], *s, *eq;
        snprintf(copy, sizeof copy, "%s", line);
        s = trim(copy);
        if (*s == '[') {
            if (insection && !written) { fprintf(mem, "%s=%s\n", key, val); written = 1; }
            snprintf(current, sizeof current, "%.*s", (int)strcspn(s + 1, "]"), s + 1);
            insection = strcmp(current, section) == 0;
        } else if (insection && !written && (eq = strchr(s, '=')) && (*eq = 0, strcmp(trim(s), key) == 0)) {
            fprintf(mem, "%s=%s\n", key, val);
            written = 1;
            continue;
        }
        fputs(line, mem);
    }
    if (f) fclose(f);
    if (!written) {
        if (!insection) fprintf(mem, "[%s]\n", section);
        fprintf(mem, "%s=%s\n", key, val);
    }
    fclose(mem);
    f = fopen(file, "w");
    if (f) { fwrite(out, 1, length, f); fclose(f); }
    free(out);
    return f != NULL;
}
