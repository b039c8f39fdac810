/*
 * Stand-in for a vehicle's ECUs (see ecu.h): answers OBD services 01, 02, 03, 07, 0A, 22, UDS
 * 19, SSM A0/A8/AA and anything else from the request/response lines of the ECU file, clears the
 * stored DTCs on service 04 (OBD) and 14 (UDS), and reads SSM memory for A0/A8.
 */
#include "ecu.h"
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

#define MAX_ECUS 8
#define MAX_ENTRIES 256
#define MAX_SSM 256

typedef struct {
    int reqlen, resplen;
    unsigned char req[64];
    unsigned char resp[ECU_MAX_MSG];
} entry;

typedef struct {
    unsigned address;
    int len;
    unsigned char bytes[64];
} ssm_block;

typedef struct {
    unsigned id, request_id;
    int entries, ssm_blocks;
    entry entry[MAX_ENTRIES];
    ssm_block ssm[MAX_SSM];
} ecu;

static char file_path[1024];
static time_t file_mtime;
static int ecu_count;
static ecu *ecus;
/* Services 04 and 14 clear an ECU's DTCs until the stand-in restarts; it outlives file reloads. */
static unsigned cleared[MAX_ECUS];
static int cleared_count;

static int parse_hex(const char *s, unsigned char *out, int max)
{
    int n = 0;
    while (*s && n < max) {
        while (*s && !isxdigit((unsigned char)*s))
            s++;
        if (!*s)
            break;
        char *end;
        unsigned long v = strtoul(s, &end, 16);
        if (end - s > 2) {           /* a wide token such as 7E8 or 00000E is split big-endian */
            int bytes = (int)((end - s) + 1) / 2;
            for (int i = bytes - 1; i >= 0 && n < max; i--)
                out[n++] = (unsigned char)(v >> (8 * i));
        } else {
            out[n++] = (unsigned char)v;
        }
        s = end;
    }
    return n;
}

static int load(void)
{
    FILE *f = fopen(file_path, "r");
    if (!f)
        return -1;
    ecu_count = 0;
    ecu *cur = NULL;
    char line[16384];
    while (fgets(line, sizeof line, f)) {
        char *hash = strpbrk(line, "#;");
        if (hash)
            *hash = 0;
        char *p = line;
        while (isspace((unsigned char)*p))
            p++;
        if (!*p)
            continue;
        if (strncmp(p, "ecu", 3) == 0 && isspace((unsigned char)p[3])) {
            if (ecu_count == MAX_ECUS)
                break;
            cur = &ecus[ecu_count++];
            memset(cur, 0, sizeof *cur);
            char *end;
            cur->id = strtoul(p + 3, &end, 16);
            cur->request_id = strtoul(end, &end, 16);
            if (!cur->request_id)    /* 11 bit: 7E8 listens on 7E0; 29 bit: 18DAF110 on 18DA10F1 */
                cur->request_id = cur->id > 0x7FF
                    ? (cur->id & 0xFFFF0000u) | ((cur->id & 0xFF) << 8) | ((cur->id >> 8) & 0xFF)
                    : cur->id - 8;
            continue;
        }
        char *eq = strchr(p, '=');
        if (!cur || !eq)
            continue;
        *eq = 0;
        if (strncmp(p, "ssm", 3) == 0) {
            if (cur->ssm_blocks == MAX_SSM)
                continue;
            ssm_block *b = &cur->ssm[cur->ssm_blocks++];
            b->address = strtoul(p + 3, NULL, 16);
            b->len = parse_hex(eq + 1, b->bytes, sizeof b->bytes);
        } else if (cur->entries < MAX_ENTRIES) {
            entry *e = &cur->entry[cur->entries++];
            e->reqlen = parse_hex(p, e->req, sizeof e->req);
            e->resplen = parse_hex(eq + 1, e->resp, sizeof e->resp);
        }
    }
    fclose(f);
    return 0;
}

static void reload_if_changed(void)
{
    struct stat st;
    if (stat(file_path, &st) == 0 && st.st_mtime != file_mtime) {
        file_mtime = st.st_mtime;
        load();
    }
}

int ecu_open(const char *path)
{
    struct stat st;
    if (!ecus)
        ecus = calloc(MAX_ECUS, sizeof(ecu));
    snprintf(file_path, sizeof file_path, "%s", path);
    if (stat(path, &st) != 0)
        return -1;
    file_mtime = st.st_mtime;
    return load();
}

unsigned ecu_request_id(unsigned id)
{
    reload_if_changed();
    for (int i = 0; i < ecu_count; i++)
        if (ecus[i].id == id)
            return ecus[i].request_id;
    return 0;
}

unsigned ecu_id(int index)
{
    reload_if_changed();
    return index >= 0 && index < ecu_count ? ecus[index].id : 0;
}

static int is_cleared(unsigned id)
{
    for (int i = 0; i < cleared_count; i++)
        if (cleared[i] == id)
            return 1;
    return 0;
}

static int ssm_byte(ecu *e, unsigned address, unsigned char *out)
{
    for (int i = 0; i < e->ssm_blocks; i++)
        if (address >= e->ssm[i].address && address < e->ssm[i].address + (unsigned)e->ssm[i].len) {
            *out = e->ssm[i].bytes[address - e->ssm[i].address];
            return 1;
        }
    return 0;
}

/* Builds ECU e's reply into r; returns 0 when the ECU stays silent. */
static int answer(ecu *e, int functional, const unsigned char *req, int len, ecu_reply *r)
{
    unsigned char sid = req[0];
    r->id = e->id;
    r->len = 0;
    if (sid == 0x04 || sid == 0x14) {
        if (!is_cleared(e->id) && cleared_count < MAX_ECUS)
            cleared[cleared_count++] = e->id;
        r->data[r->len++] = sid + 0x40;
        return 1;
    }
    if ((sid == 0x03 || sid == 0x07 || sid == 0x0A) && is_cleared(e->id)) {
        r->data[r->len++] = sid + 0x40;
        r->data[r->len++] = 0x00;
        return 1;
    }
    if ((sid == 0xA8 && len >= 5) || (sid == 0xA0 && len == 6)) {
        unsigned char b;
        r->data[r->len++] = sid + 0x40;
        if (sid == 0xA8) {
            for (int i = 2; i + 3 <= len; i += 3) {
                if (!ssm_byte(e, (unsigned)req[i] << 16 | req[i + 1] << 8 | req[i + 2], &b))
                    goto not_supported;
                r->data[r->len++] = b;
            }
        } else {
            unsigned address = (unsigned)req[2] << 16 | req[3] << 8 | req[4];
            for (unsigned i = 0; i < req[5]; i++) {
                if (!ssm_byte(e, address + i, &b))
                    goto not_supported;
                r->data[r->len++] = b;
            }
        }
        return 1;
    }
    for (int i = 0; i < e->entries; i++)
        if (e->entry[i].reqlen == len && memcmp(e->entry[i].req, req, len) == 0) {
            memcpy(r->data, e->entry[i].resp, e->entry[i].resplen);
            r->len = e->entry[i].resplen;
            /* Cleared: 19 01 counts no DTCs (its last two bytes), 19 02 lists none after the mask. */
            if (sid == 0x19 && len >= 2 && is_cleared(e->id)) {
                if (req[1] == 0x01 && r->len == 6)
                    r->data[4] = r->data[5] = 0;
                else if (req[1] == 0x02 && r->len > 3)
                    r->len = 3;
            }
            return 1;
        }
not_supported:
    /* Unknown requests: no answer to a functional request, "request out of range" otherwise. */
    if (functional)
        return 0;
    r->len = 3;
    r->data[0] = 0x7F;
    r->data[1] = sid;
    r->data[2] = 0x31;
    return 1;
}

int ecu_request(unsigned to, const unsigned char *req, int len, ecu_reply *replies, int max)
{
    int n = 0;
    if (len < 1)
        return 0;
    reload_if_changed();
    int functional = to == 0x7DF || to == 0x18DB33F1;
    for (int i = 0; i < ecu_count && n < max; i++)
        if (functional || ecus[i].request_id == to)
            n += answer(&ecus[i], functional, req, len, &replies[n]);
    return n;
}
