/*
 * For the serial stand-ins (elm327, gps): a pseudo-terminal linked as a serial port name that
 * Mono lists, such as /dev/ttyUSB0.
 */
#ifndef PTY_H
#define PTY_H

/*
 * Opens a pseudo-terminal and links its terminal side as `link_path`. That side is held open
 * (in *hold), so it stays usable between clients, and raw, so what is written isn't echoed.
 * Returns the master side, or -1 after printing why, prefixed with `who`.
 */
int pty_link(const char *who, const char *link_path, int *hold);

#endif
