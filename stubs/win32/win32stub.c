/*
 * Stand-in for the two Windows calls of PreserveSettings.IniFileIO, which have no
 * library here: KERNEL32.DLL WritePrivateProfileString and shell32.dll SHGetFolderPath.
 * Mono finds it through the dllmap in PreserveSettings.dll.config, looks up the W
 * entry points and passes UTF-16 strings.
 */
#include <ctype.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define CSIDL_COMMON_APPDATA 0x23
#define MAX_PATH 260

/* UTF-16 to a new UTF-8 string. */
static char *to_utf8(const uint16_t *s)
{
    size_t n = 0, o = 0;
    char *out;
    while (s[n])
        n++;
    out = malloc(n * 3 + 1);
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80) {
            out[o++] = (char)c;
        } else if (c < 0x800) {
            out[o++] = (char)(0xC0 | (c >> 6));
            out[o++] = (char)(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            out[o++] = (char)(0xE0 | (c >> 12));
            out[o++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[o++] = (char)(0x80 | (c & 0x3F));
        } else {
            out[o++] = (char)(0xF0 | (c >> 18));
            out[o++] = (char)(0x80 | ((c >> 12) & 0x3F));
            out[o++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[o++] = (char)(0x80 | (c & 0x3F));
        }
    }
    out[o] = 0;
    return out;
}

/* Answers CSIDL_COMMON_APPDATA with the folder that PROGRAMDATA names. */
int SHGetFolderPathW(void *hwnd, int folder, void *token, uint32_t flags, uint16_t *path)
{
    const unsigned char *dir = (const unsigned char *)getenv("PROGRAMDATA");
    size_t o = 0;
    (void)hwnd; (void)token; (void)flags;
    if (folder != CSIDL_COMMON_APPDATA || dir == NULL)
        return (int)0x80004005; /* E_FAIL */
    while (*dir && o < MAX_PATH - 2) {
        uint32_t c = *dir++;
        if (c >= 0xF0) {
            c = ((c & 0x07) << 18) | ((dir[0] & 0x3F) << 12) | ((dir[1] & 0x3F) << 6) | (dir[2] & 0x3F);
            dir += 3;
        } else if (c >= 0xE0) {
            c = ((c & 0x0F) << 12) | ((dir[0] & 0x3F) << 6) | (dir[1] & 0x3F);
            dir += 2;
        } else if (c >= 0xC0) {
            c = ((c & 0x1F) << 6) | (dir[0] & 0x3F);
            dir += 1;
        }
        if (c >= 0x10000) {
            c -= 0x10000;
            path[o++] = (uint16_t)(0xD800 + (c >> 10));
            c = 0xDC00 + (c & 0x3FF);
        }
        path[o++] = (uint16_t)c;
    }
    path[o] = 0;
    return 0;
}

/* Compares the text of len bytes at line with name, ignoring case and the blanks around it. */
static int same_name(const char *line, size_t len, const char *name)
{
    size_t n = strlen(name);
    while (len && isspace((unsigned char)*line)) {
        line++;
        len--;
    }
    while (len && isspace((unsigned char)line[len - 1]))
        len--;
    return len == n && strncasecmp(line, name, n) == 0;
}

/* Writes key=value into [section] of the INI file, adding the file, section or key where missing. */
int WritePrivateProfileStringW(const uint16_t *section16, const uint16_t *key16,
                               const uint16_t *value16, const uint16_t *file16)
{
    char *section, *key, *value, *file, *text, *p;
    size_t size = 0;
    long insert_at = -1, replace_from = -1, replace_to = -1;
    int in_section = 0, ok;
    FILE *f;

    if (!section16 || !key16 || !value16 || !file16)
        return 0;
    section = to_utf8(section16);
    key = to_utf8(key16);
    value = to_utf8(value16);
    file = to_utf8(file16);
    for (p = file; *p; p++)
        if (*p == '\\')
            *p = '/';

    f = fopen(file, "rb");
    if (f) {
        fseek(f, 0, SEEK_END);
        size = (size_t)ftell(f);
        fseek(f, 0, SEEK_SET);
        text = malloc(size + 1);
        size = fread(text, 1, size, f);
        fclose(f);
    } else {
        text = malloc(1);
    }
    text[size] = 0;

    /* Find the key's line in the section, or the end of the section's last entry. */
    for (p = text; *p && replace_from < 0;) {
        char *end = strchr(p, '\n');
        size_t len = end ? (size_t)(end - p) : strlen(p);
        char *next = end ? end + 1 : p + len;
        char *first = p, *eq;
        while (first < p + len && isspace((unsigned char)*first))
            first++;
        if (first < p + len && *first == '[') {
            char *close = memchr(first, ']', len - (size_t)(first - p));
            in_section = close && same_name(first + 1, (size_t)(close - first - 1), section);
            if (in_section)
                insert_at = next - text;
        } else if (in_section) {
            eq = memchr(p, '=', len);
            if (eq && same_name(p, (size_t)(eq - p), key)) {
                replace_from = p - text;
                replace_to = next - text;
            } else if (first < p + len) {
                insert_at = next - text;
            }
        }
        p = next;
    }

    f = fopen(file, "wb");
    if (!f) {
        ok = 0;
    } else {
        if (replace_from >= 0) {
            fwrite(text, 1, (size_t)replace_from, f);
            fprintf(f, "%s=%s\n", key, value);
            fputs(text + replace_to, f);
        } else if (insert_at >= 0) {
            fwrite(text, 1, (size_t)insert_at, f);
            if (insert_at > 0 && text[insert_at - 1] != '\n')
                fputc('\n', f);
            fprintf(f, "%s=%s\n", key, value);
            fputs(text + insert_at, f);
        } else {
            fputs(text, f);
            if (size > 0 && text[size - 1] != '\n')
                fputc('\n', f);
            fprintf(f, "[%s]\n%s=%s\n", section, key, value);
        }
        ok = fclose(f) == 0;
    }
    free(text);
    free(section);
    free(key);
    free(value);
    free(file);
    return ok;
}
