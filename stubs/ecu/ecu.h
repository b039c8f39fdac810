/*
 * Stand-in for a vehicle: the simulated ECUs that every device stand-in (the serial ELM327 /
 * LORBETOR responder, the J2534 driver, the Vector CAN library) answers through. No vehicle is
 * attached here; the ECUs answer from a plain text file that the person running them writes
 * (see vehicle.txt for its format).
 */
#ifndef ECU_H
#define ECU_H

#define ECU_MAX_MSG 4095

typedef struct {
    unsigned id;                 /* CAN id the reply is sent from, e.g. 0x7E8 */
    int len;
    unsigned char data[ECU_MAX_MSG];
} ecu_reply;

/* Loads the ECU file; it is read again whenever it changes. Returns 0, or -1 if unreadable. */
int ecu_open(const char *path);

/*
 * Answers a request sent to CAN id `to`: the functional ids 0x7DF and 0x18DB33F1 reach every
 * ECU, any other id the ECU listening on it. Fills up to `max` replies; returns their count.
 */
int ecu_request(unsigned to, const unsigned char *req, int len, ecu_reply *replies, int max);

/* The CAN id the ECU sending from `id` listens on, or 0 if there is no such ECU. */
unsigned ecu_request_id(unsigned id);

/* The CAN id the `index`-th ECU of the file (from 0) answers from, or 0 past the last one. */
unsigned ecu_id(int index);

#endif
