/*
 * Stand-in for an ELM327-compatible (or LORBETOR) serial OBD adapter: no adapter is attached
 * here. It opens a pseudo-terminal, links it as a serial port name that Mono lists (default
 * /dev/ttyUSB0), and answers AT commands and OBD requests as the adapter would, passing the
 * requests to the simulated vehicle (stubs/ecu). Replies end with the '>' prompt; with headers
 * on (ATH1) each CAN frame line starts with the sender's id, e.g. "7E8 04 41 0C 1A F8".
 *
 *   elm327 [-l LINK] [-f ECU_FILE]
 */
#define _GNU_SOURCE
#include "../ecu/ecu.h"
#include "pty.h"
#include <ctype.h>
#include <errno.h>
#include <fcntl.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <termios.h>
#include <unistd.h>

static int master;
static const char *link_path = "/dev/ttyUSB0";
static int echo_on, headers_on, spaces_on;
static unsigned header = 0x7DF;

static void reset(void)
{
    echo_on = 1;
    headers_on = 0;
    spaces_on = 1;
    header = 0x7DF;
}

static void out(const char *s)
{
    size_t n = strlen(s);
    while (n > 0) {
        ssize_t w = write(master, s, n);
        if (w <= 0)
            return;
        s += w;
        n -= (size_t)w;
    }
}

static void out_bytes(const unsigned char *b, int n)
{
    char buf[8];
    for (int i = 0; i < n; i++) {
        snprintf(buf, sizeof buf, "%s%02X", (i > 0 && spaces_on) ? " " : "", b[i]);
        out(buf);
    }
}

/* One CAN frame line: "7E8 04 41 0C 1A F8" with headers, "41 0C 1A F8" without. */
static void frame(unsigned id, const unsigned char *pci, int npci, const unsigned char *data, int n)
{
    char buf[16];
    if (headers_on) {
        snprintf(buf, sizeof buf, id > 0x7FF ? "%08X " : "%03X ", id);
        out(buf);
        out_bytes(pci, npci);
        if (n > 0)
            out(spaces_on ? " " : "");
    }
    out_bytes(data, n);
    out("\r");
}

/* Prints a reply as the adapter does: a single frame, or a first frame and consecutive frames. */
static void print_reply(const ecu_reply *r)
{
    if (r->len <= 7) {
        unsigned char pci = (unsigned char)r->len;
        frame(r->id, &pci, 1, r->data, r->len);
        return;
    }
    if (!headers_on) {
        char buf[16];
        snprintf(buf, sizeof buf, "%03X\r", r->len);
        out(buf);
    }
    unsigned char pci[2] = { (unsigned char)(0x10 | ((r->len >> 8) & 0x0F)), (unsigned char)r->len };
    if (headers_on)
        frame(r->id, pci, 2, r->data, 6);
    else {
        out("0: ");
        frame(r->id, pci, 0, r->data, 6);
    }
    int seq = 1;
    for (int i = 6; i < r->len; i += 7, seq++) {
        int n = r->len - i < 7 ? r->len - i : 7;
        unsigned char sn = (unsigned char)(0x20 | (seq & 0x0F));
        if (!headers_on) {
            char buf[8];
            snprintf(buf, sizeof buf, "%X: ", seq & 0x0F);
            out(buf);
        }
        frame(r->id, &sn, 1, r->data + i, n);
    }
}

static void at_command(const char *c)
{
    if (!strcmp(c, "Z") || !strcmp(c, "WS") || !strcmp(c, "D")) {
        reset();
        out("\r\rELM327 v1.5\r");
    } else if (!strcmp(c, "I")) {
        out("ELM327 v1.5\r");
    } else if (!strcmp(c, "@1")) {
        out("OBDII to RS232 Interpreter\r");
    } else if (!strcmp(c, "RV")) {
        out("12.6V\r");
    } else if (!strcmp(c, "DP")) {
        out("AUTO, ISO 15765-4 (CAN 11/500)\r");
    } else if (!strcmp(c, "DPN") || !strcmp(c, "N")) {
        out("A6\r");
    } else if (c[0] == 'E' && (c[1] == '0' || c[1] == '1') && !c[2]) {
        echo_on = c[1] == '1';
        out("OK\r");
    } else if (c[0] == 'H' && (c[1] == '0' || c[1] == '1') && !c[2]) {
        headers_on = c[1] == '1';
        out("OK\r");
    } else if (c[0] == 'S' && (c[1] == '0' || c[1] == '1') && !c[2]) {
        spaces_on = c[1] == '1';
        out("OK\r");
    } else if (!strncmp(c, "SH", 2) && c[2]) {
        header = (unsigned)strtoul(c + 2, NULL, 16);
        out("OK\r");
    } else if (!strncmp(c, "SP", 2) || !strncmp(c, "TP", 2) || c[0] == 'L' || c[0] == 'M'
               || !strncmp(c, "AT", 2) || !strncmp(c, "ST", 2) || !strncmp(c, "CAF", 3)) {
        out("OK\r");
    } else {
        out("?\r");
    }
}

static void obd_request(const char *line)
{
    unsigned char req[64];
    int n = 0;
    char hex[3] = { 0 };
    int k = 0;
    for (const char *p = line; *p; p++) {
        if (isspace((unsigned char)*p))
            continue;
        if (!isxdigit((unsigned char)*p) || n == (int)sizeof req) {
            out("?\r");
            return;
        }
        hex[k++] = *p;
        if (k == 2) {
            req[n++] = (unsigned char)strtoul(hex, NULL, 16);
            k = 0;
        }
    }
    if (k != 0 || n == 0) {
        out("?\r");
        return;
    }
    static ecu_reply replies[8];
    int count = ecu_request(header, req, n, replies, 8);
    if (count == 0)
        out("NO DATA\r");
    for (int i = 0; i < count; i++)
        print_reply(&replies[i]);
}

static void handle(char *line)
{
    char cmd[256];
    int n = 0;
    for (char *p = line; *p && n < (int)sizeof cmd - 1; p++)
        cmd[n++] = (char)toupper((unsigned char)*p);
    cmd[n] = 0;
    if (echo_on) {
        out(line);
        out("\r");
    }
    char *c = cmd;
    while (isspace((unsigned char)*c))
        c++;
    if (!strncmp(c, "AT", 2)) {
        char compact[256];
        int m = 0;
        for (char *p = c + 2; *p; p++)
            if (!isspace((unsigned char)*p))
                compact[m++] = *p;
        compact[m] = 0;
        at_command(compact);
    } else if (*c) {
        obd_request(c);
    }
    out("\r>");
}

static void cleanup(int sig)
{
    unlink(link_path);
    _exit(sig ? 0 : 1);
}

int main(int argc, char **argv)
{
    const char *ecu_file = "vehicle.txt";
    for (int i = 1; i + 1 < argc; i += 2) {
        if (!strcmp(argv[i], "-l"))
            link_path = argv[i + 1];
        else if (!strcmp(argv[i], "-f"))
            ecu_file = argv[i + 1];
    }
    if (ecu_open(ecu_file) != 0) {
        fprintf(stderr, "elm327: cannot read %s\n", ecu_file);
        return 1;
    }
    int hold;
    master = pty_link("elm327", link_path, &hold);
    if (master < 0)
        return 1;
    signal(SIGINT, cleanup);
    signal(SIGTERM, cleanup);
    reset();

    char line[512];
    int len = 0;
    for (;;) {
        char ch;
        ssize_t r = read(master, &ch, 1);
        if (r <= 0) {
            if (r < 0 && errno != EIO && errno != EINTR)
                break;
            usleep(50000);
            continue;
        }
        if (ch == '\r' || ch == '\n') {
            line[len] = 0;
            if (len > 0)
                handle(line);
            len = 0;
        } else if (len < (int)sizeof line - 1) {
            line[len++] = ch;
        }
    }
    cleanup(0);
    return 1;
}
