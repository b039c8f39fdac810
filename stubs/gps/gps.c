/*
 * Stand-in for a GPS receiver sending NMEA 0183 sentences on a serial port: no receiver is
 * attached here. It links a pseudo-terminal as a serial port name (default /dev/ttyUSB2) and
 * sends an RMC and a GGA sentence about every second, with valid checksums and the current UTC
 * time, for the positions of a track file in turn, over and over (track.txt beside it is the
 * example; its format is at its top). What no client reads is dropped, so a client that opens
 * the port gets the current position.
 *
 *   gps [-l LINK] [-f TRACK_FILE]
 */
#include "../serial/pty.h"
#include <signal.h>
#include <stdio.h>
#include <string.h>
#include <sys/ioctl.h>
#include <termios.h>
#include <time.h>
#include <unistd.h>

static const char *link_path = "/dev/ttyUSB2";

static void cleanup(int sig)
{
    unlink(link_path);
    _exit(sig ? 0 : 1);
}

/* Sends "$BODY*CS\r\n", CS being the XOR of the body's characters. */
static void sentence(int master, const char *body)
{
    unsigned char cs = 0;
    for (const char *p = body; *p; p++)
        cs ^= (unsigned char)*p;
    char line[160];
    int n = snprintf(line, sizeof line, "$%s*%02X\r\n", body, cs);
    if (write(master, line, n) != n)
        perror("gps: write");
}

int main(int argc, char **argv)
{
    const char *track_file = "track.txt";
    for (int i = 1; i + 1 < argc; i += 2) {
        if (!strcmp(argv[i], "-l"))
            link_path = argv[i + 1];
        else if (!strcmp(argv[i], "-f"))
            track_file = argv[i + 1];
    }
    FILE *track = fopen(track_file, "r");
    if (!track) {
        fprintf(stderr, "gps: cannot read %s\n", track_file);
        return 1;
    }
    int hold, master = pty_link("gps", link_path, &hold);
    if (master < 0)
        return 1;
    signal(SIGINT, cleanup);
    signal(SIGTERM, cleanup);

    char line[256], lat[16], ns[2], lon[16], ew[2];
    double altitude, knots, course;
    for (int sent = 0;;) {
        if (!fgets(line, sizeof line, track)) {
            if (!sent)
                break;
            rewind(track);
            sent = 0;
            continue;
        }
        if (line[0] == '#' || sscanf(line, "%15s %1s %15s %1s %lf %lf %lf", lat, ns, lon, ew, &altitude, &knots, &course) != 7)
            continue;
        sent = 1;
        int queued = 0;
        if (ioctl(hold, FIONREAD, &queued) == 0 && queued > 512)
            tcflush(hold, TCIFLUSH);
        time_t now = time(NULL);
        struct tm *utc = gmtime(&now);
        char hms[16], dmy[16], body[128];
        strftime(hms, sizeof hms, "%H%M%S.00", utc);
        strftime(dmy, sizeof dmy, "%d%m%y", utc);
        snprintf(body, sizeof body, "GPRMC,%s,A,%s,%s,%s,%s,%.1f,%.1f,%s,,,A", hms, lat, ns, lon, ew, knots, course, dmy);
        sentence(master, body);
        snprintf(body, sizeof body, "GPGGA,%s,%s,%s,%s,%s,1,08,0.9,%.1f,M,46.9,M,,", hms, lat, ns, lon, ew, altitude);
        sentence(master, body);
        sleep(1);
    }
    fprintf(stderr, "gps: no positions in %s\n", track_file);
    cleanup(0);
    return 1;
}
