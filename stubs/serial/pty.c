/* See pty.h: the pseudo-terminal that the serial stand-ins link as a serial port. */
#define _GNU_SOURCE
#include "pty.h"
#include <fcntl.h>
#include <stdio.h>
#include <stdlib.h>
#include <termios.h>
#include <unistd.h>

int pty_link(const char *who, const char *link_path, int *hold)
{
    int master = posix_openpt(O_RDWR | O_NOCTTY);
    if (master < 0 || grantpt(master) || unlockpt(master)) {
        fprintf(stderr, "%s: ", who);
        perror("pseudo-terminal");
        return -1;
    }
    const char *slave = ptsname(master);
    *hold = open(slave, O_RDWR | O_NOCTTY);
    struct termios t;
    tcgetattr(*hold, &t);
    cfmakeraw(&t);
    tcsetattr(*hold, TCSANOW, &t);
    unlink(link_path);
    if (symlink(slave, link_path) != 0) {
        fprintf(stderr, "%s: ", who);
        perror("link");
        return -1;
    }
    printf("%s: %s -> %s\n", who, link_path, slave);
    fflush(stdout);
    return master;
}
