/*
 * Stand-in for a J2534 (04.04) pass-thru adapter's driver library: no adapter is attached here.
 * Its channels carry messages to and from the simulated vehicle (stubs/ecu): on ISO15765 a
 * message is a whole request or reply (4-byte CAN id, then the data); on CAN it is one frame,
 * ISO-TP framed by the ECU side. On the K-line channels (ISO9141, ISO14230) a message is a
 * header, the data and, where the program adds one, a checksum; the ECUs answer from the K-line
 * addresses 10, 11, ... in the order of the ECU file (33 and 6A reach every ECU), with a reply
 * header and a checksum, and report DTCs three to a message without the count byte that CAN
 * replies carry. FIVE_BAUD_INIT gives the key bytes 08 08 (ISO9141) or 8F E9 (ISO14230), and
 * FAST_INIT answers the StartCommunication request. Received messages pass the channel's
 * filters (pass and flow control filters: the first bytes & mask == pattern). The ECU file is
 * named by ECU_FILE (default vehicle.txt in the working directory).
 */
#include "../ecu/ecu.h"
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

typedef struct {
    uint32_t ProtocolID, RxStatus, TxFlags, Timestamp, DataSize, ExtraDataIndex;
    unsigned char Data[4128];
} PASSTHRU_MSG;

typedef struct { uint32_t bytes; unsigned char *data; } SBYTE_ARRAY;
typedef struct { uint32_t Parameter, Value; } SCONFIG;
typedef struct { uint32_t NumOfParams; SCONFIG *ConfigPtr; } SCONFIG_LIST;

enum { STATUS_NOERROR = 0, ERR_NOT_SUPPORTED = 1, ERR_INVALID_CHANNEL_ID = 2, ERR_INVALID_PROTOCOL_ID = 3,
       ERR_NULL_PARAMETER = 4, ERR_FAILED = 7, ERR_DEVICE_NOT_CONNECTED = 8, ERR_TIMEOUT = 9, ERR_INVALID_MSG = 10,
       ERR_EXCEEDED_LIMIT = 12, ERR_DEVICE_IN_USE = 14, ERR_INVALID_IOCTL_ID = 15, ERR_BUFFER_EMPTY = 16,
       ERR_INVALID_FILTER_ID = 22, ERR_INVALID_DEVICE_ID = 26 };
enum { ISO9141 = 3, ISO14230 = 4, CAN = 5, ISO15765 = 6 };
enum { GET_CONFIG = 1, SET_CONFIG = 2, READ_VBATT = 3, FIVE_BAUD_INIT = 4, FAST_INIT = 5, CLEAR_TX_BUFFER = 7,
       CLEAR_RX_BUFFER = 8, CLEAR_PERIODIC_MSGS = 9, CLEAR_MSG_FILTERS = 10, READ_PROG_VOLTAGE = 14 };
enum { BLOCK_FILTER = 2 };

#define MAX_CHANNELS 4
#define MAX_FILTERS 10
#define QUEUE 64

typedef struct { int used; uint32_t type, mask, pattern; } filter;

typedef struct {
    int open;
    uint32_t protocol, flags;
    filter filters[MAX_FILTERS];
    PASSTHRU_MSG queue[QUEUE];
    int head, count;
} channel;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static int device_open;
static channel channels[MAX_CHANNELS];
static char last_error[80] = "No error";

static int fail(int code, const char *text)
{
    snprintf(last_error, sizeof last_error, "%s", text);
    return code;
}

static uint32_t id_of(const unsigned char *d)
{
    return (uint32_t)d[0] << 24 | (uint32_t)d[1] << 16 | (uint32_t)d[2] << 8 | d[3];
}

/* A filter message's first (up to four) bytes, as id_of reads them; the bytes past its size are 0. */
static uint32_t filter_bytes(const PASSTHRU_MSG *m)
{
    unsigned char d[4] = { 0 };
    memcpy(d, m->Data, m->DataSize < 4 ? m->DataSize : 4);
    return id_of(d);
}

static int is_kline(uint32_t protocol)
{
    return protocol == ISO9141 || protocol == ISO14230;
}

static unsigned char checksum(const unsigned char *d, int len)
{
    unsigned sum = 0;
    for (int i = 0; i < len; i++)
        sum += d[i];
    return (unsigned char)sum;
}

static uint32_t now_ms(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return (uint32_t)(t.tv_sec * 1000 + t.tv_nsec / 1000000);
}

static channel *get(uint32_t id)
{
    return id >= 1 && id <= MAX_CHANNELS && channels[id - 1].open ? &channels[id - 1] : NULL;
}

static int passes(channel *c, uint32_t id)
{
    int any = 0;
    for (int i = 0; i < MAX_FILTERS; i++) {
        filter *f = &c->filters[i];
        if (!f->used)
            continue;
        if (f->type == BLOCK_FILTER) {
            if ((id & f->mask) == f->pattern)
                return 0;
        } else {
            any = 1;
            if ((id & f->mask) == f->pattern)
                return 1;
        }
    }
    return !any && c->protocol == CAN;
}

static void receive(channel *c, uint32_t id, const unsigned char *data, int len)
{
    if (!passes(c, is_kline(c->protocol) ? id_of(data) : id) || c->count == QUEUE)
        return;
    PASSTHRU_MSG *m = &c->queue[(c->head + c->count++) % QUEUE];
    memset(m, 0, sizeof *m);
    m->ProtocolID = c->protocol;
    m->Timestamp = now_ms();
    if (is_kline(c->protocol)) {
        m->DataSize = m->ExtraDataIndex = (uint32_t)len;
        memcpy(m->Data, data, len);
        return;
    }
    m->DataSize = (uint32_t)len + 4;
    m->ExtraDataIndex = m->DataSize;
    m->Data[0] = id >> 24; m->Data[1] = id >> 16; m->Data[2] = id >> 8; m->Data[3] = id;
    memcpy(m->Data + 4, data, len);
}

/* Queues one K-line reply from the ECU at K-line address `from`: header, data, checksum. */
static void receive_kline(channel *c, unsigned char from, const unsigned char *data, int len)
{
    unsigned char m[300];
    int n = 0;
    if (c->protocol == ISO9141) {
        m[n++] = 0x48; m[n++] = 0x6B; m[n++] = from;
    } else {                         /* format byte: physical addressing and the length (0: a length byte) */
        m[n++] = 0x80 | (len < 0x40 ? len : 0);
        m[n++] = 0xF1; m[n++] = from;
        if (len >= 0x40)
            m[n++] = (unsigned char)len;
    }
    memcpy(m + n, data, len);
    n += len;
    m[n] = checksum(m, n);
    receive(c, 0, m, n + 1);
}

/*
 * Sends a K-line request (header, data, maybe a checksum) to the ECUs its target addresses and
 * queues their replies. DTC replies (43, 47, 4A) come three DTCs to a message, without the count.
 */
static void transmit_kline(channel *c, const unsigned char *d, int len)
{
    int start = 3, size;
    if (len < 4)
        return;
    if (c->protocol == ISO9141) {
        size = len - 3;
        if (size > 1 && d[len - 1] == checksum(d, len - 1))
            size--;
    } else {
        size = d[0] & 0x3F;
        if (size == 0) {
            size = d[3];
            start = 4;
        }
        if (start + size > len)
            return;
    }
    int functional = c->protocol == ISO9141 || (d[0] & 0xC0) == 0xC0 || d[1] == 0x33;
    unsigned to = functional ? 0x7DF : ecu_request_id(ecu_id(d[1] - 0x10));
    static ecu_reply replies[8];
    int n = ecu_request(to, d + start, size, replies, 8);
    for (int i = 0; i < n; i++) {
        ecu_reply *r = &replies[i];
        int k = 0;                   /* the ECU's place in the file gives its K-line address */
        for (unsigned id; (id = ecu_id(k)) && id != r->id; )
            k++;
        unsigned char from = (unsigned char)(0x10 + k);
        unsigned char sid = r->data[0];
        if ((sid != 0x43 && sid != 0x47 && sid != 0x4A) || r->len < 2) {
            receive_kline(c, from, r->data, r->len);
            continue;
        }
        for (int off = 2; off == 2 || off < r->len; off += 6) {
            unsigned char m[7] = { sid };
            memcpy(m + 1, r->data + off, r->len - off < 6 ? r->len - off : 6);
            receive_kline(c, from, m, 7);
        }
    }
}

/* Sends a request to the vehicle and queues its replies: whole on ISO15765, as frames on CAN. */
static void transmit(channel *c, uint32_t to, const unsigned char *req, int len)
{
    static ecu_reply replies[8];
    int n = ecu_request(to, req, len, replies, 8);
    for (int i = 0; i < n; i++) {
        ecu_reply *r = &replies[i];
        if (c->protocol == ISO15765) {
            receive(c, r->id, r->data, r->len);
            continue;
        }
        unsigned char frame[8];
        if (r->len <= 7) {
            frame[0] = (unsigned char)r->len;
            memcpy(frame + 1, r->data, r->len);
            receive(c, r->id, frame, r->len + 1);
            continue;
        }
        frame[0] = 0x10 | ((r->len >> 8) & 0x0F);
        frame[1] = (unsigned char)r->len;
        memcpy(frame + 2, r->data, 6);
        receive(c, r->id, frame, 8);
        for (int off = 6, sn = 1; off < r->len; off += 7, sn++) {
            int part = r->len - off < 7 ? r->len - off : 7;
            frame[0] = 0x20 | (sn & 0x0F);
            memcpy(frame + 1, r->data + off, part);
            receive(c, r->id, frame, part + 1);
        }
    }
}

int PassThruOpen(void *name, uint32_t *device)
{
    (void)name;
    if (!device)
        return fail(ERR_NULL_PARAMETER, "No device id pointer");
    pthread_mutex_lock(&lock);
    int result = STATUS_NOERROR;
    if (device_open) {
        result = fail(ERR_DEVICE_IN_USE, "Device in use");
    } else {
        const char *file = getenv("ECU_FILE");
        if (ecu_open(file ? file : "vehicle.txt") != 0)
            result = fail(ERR_DEVICE_NOT_CONNECTED, "No vehicle file");
        else {
            device_open = 1;
            *device = 1;
        }
    }
    pthread_mutex_unlock(&lock);
    return result;
}

int PassThruClose(uint32_t device)
{
    if (device != 1 || !device_open)
        return fail(ERR_INVALID_DEVICE_ID, "Invalid device id");
    pthread_mutex_lock(&lock);
    memset(channels, 0, sizeof channels);
    device_open = 0;
    pthread_mutex_unlock(&lock);
    return STATUS_NOERROR;
}

int PassThruConnect(uint32_t device, uint32_t protocol, uint32_t flags, uint32_t baud, uint32_t *channel_id)
{
    (void)baud;
    if (device != 1 || !device_open)
        return fail(ERR_INVALID_DEVICE_ID, "Invalid device id");
    if (protocol != CAN && protocol != ISO15765 && !is_kline(protocol))
        return fail(ERR_INVALID_PROTOCOL_ID, "Only ISO9141, ISO14230, CAN and ISO15765 are supported");
    pthread_mutex_lock(&lock);
    int result = fail(ERR_EXCEEDED_LIMIT, "No free channel");
    for (int i = 0; i < MAX_CHANNELS; i++) {
        if (!channels[i].open) {
            memset(&channels[i], 0, sizeof channels[i]);
            channels[i].open = 1;
            channels[i].protocol = protocol;
            channels[i].flags = flags;
            *channel_id = (uint32_t)i + 1;
            result = STATUS_NOERROR;
            break;
        }
    }
    pthread_mutex_unlock(&lock);
    return result;
}

int PassThruDisconnect(uint32_t channel_id)
{
    pthread_mutex_lock(&lock);
    channel *c = get(channel_id);
    if (c)
        c->open = 0;
    pthread_mutex_unlock(&lock);
    return c ? STATUS_NOERROR : fail(ERR_INVALID_CHANNEL_ID, "Invalid channel id");
}

int PassThruReadMsgs(uint32_t channel_id, PASSTHRU_MSG *msgs, uint32_t *num, uint32_t timeout)
{
    uint32_t wanted = *num, got = 0, start = now_ms();
    for (;;) {
        pthread_mutex_lock(&lock);
        channel *c = get(channel_id);
        if (!c) {
            pthread_mutex_unlock(&lock);
            *num = 0;
            return fail(ERR_INVALID_CHANNEL_ID, "Invalid channel id");
        }
        while (got < wanted && c->count > 0) {
            msgs[got++] = c->queue[c->head];
            c->head = (c->head + 1) % QUEUE;
            c->count--;
        }
        pthread_mutex_unlock(&lock);
        if (got == wanted || now_ms() - start >= timeout)
            break;
        usleep(2000);
    }
    *num = got;
    if (got == 0)
        return ERR_BUFFER_EMPTY;
    return got < wanted ? ERR_TIMEOUT : STATUS_NOERROR;
}

int PassThruWriteMsgs(uint32_t channel_id, PASSTHRU_MSG *msgs, uint32_t *num, uint32_t timeout)
{
    (void)timeout;
    pthread_mutex_lock(&lock);
    channel *c = get(channel_id);
    int result = c ? STATUS_NOERROR : fail(ERR_INVALID_CHANNEL_ID, "Invalid channel id");
    for (uint32_t i = 0; c && i < *num; i++) {
        PASSTHRU_MSG *m = &msgs[i];
        if (m->DataSize < 4 || m->DataSize > sizeof m->Data || (c->protocol == CAN && m->DataSize > 12)) {
            result = fail(ERR_INVALID_MSG, "Invalid message size");
            *num = i;
            break;
        }
        if (is_kline(c->protocol)) {
            transmit_kline(c, m->Data, (int)m->DataSize);
            continue;
        }
        const unsigned char *data = m->Data + 4;
        int len = (int)m->DataSize - 4;
        if (c->protocol == CAN) {
            /* A single frame request: the PCI byte gives its length. */
            if (len < 1 || (data[0] & 0xF0) != 0 || (data[0] & 0x0F) > len - 1)
                continue;
            len = data[0] & 0x0F;
            data++;
        }
        transmit(c, id_of(m->Data), data, len);
    }
    pthread_mutex_unlock(&lock);
    return result;
}

int PassThruStartPeriodicMsg(uint32_t channel_id, PASSTHRU_MSG *msg, uint32_t *msg_id, uint32_t interval)
{
    (void)msg; (void)interval;
    if (!get(channel_id))
        return fail(ERR_INVALID_CHANNEL_ID, "Invalid channel id");
    *msg_id = 1;
    return STATUS_NOERROR;
}

int PassThruStopPeriodicMsg(uint32_t channel_id, uint32_t msg_id)
{
    (void)msg_id;
    return get(channel_id) ? STATUS_NOERROR : fail(ERR_INVALID_CHANNEL_ID, "Invalid channel id");
}

int PassThruStartMsgFilter(uint32_t channel_id, uint32_t type, PASSTHRU_MSG *mask, PASSTHRU_MSG *pattern,
                           PASSTHRU_MSG *flow, uint32_t *filter_id)
{
    (void)flow;
    if (!mask || !pattern || !filter_id)
        return fail(ERR_NULL_PARAMETER, "Null filter message");
    pthread_mutex_lock(&lock);
    channel *c = get(channel_id);
    int result = c ? fail(ERR_EXCEEDED_LIMIT, "Too many filters") : fail(ERR_INVALID_CHANNEL_ID, "Invalid channel id");
    for (int i = 0; c && i < MAX_FILTERS; i++) {
        if (!c->filters[i].used) {
            c->filters[i] = (filter){ 1, type, filter_bytes(mask), filter_bytes(pattern) };
            *filter_id = (uint32_t)i + 1;
            result = STATUS_NOERROR;
            break;
        }
    }
    pthread_mutex_unlock(&lock);
    return result;
}

int PassThruStopMsgFilter(uint32_t channel_id, uint32_t filter_id)
{
    pthread_mutex_lock(&lock);
    channel *c = get(channel_id);
    int result = c ? STATUS_NOERROR : fail(ERR_INVALID_CHANNEL_ID, "Invalid channel id");
    if (c && (filter_id < 1 || filter_id > MAX_FILTERS || !c->filters[filter_id - 1].used))
        result = fail(ERR_INVALID_FILTER_ID, "Invalid filter id");
    else if (c)
        c->filters[filter_id - 1].used = 0;
    pthread_mutex_unlock(&lock);
    return result;
}

int PassThruSetProgrammingVoltage(uint32_t device, uint32_t pin, uint32_t voltage)
{
    (void)pin; (void)voltage;
    return device == 1 && device_open ? STATUS_NOERROR : fail(ERR_INVALID_DEVICE_ID, "Invalid device id");
}

int PassThruReadVersion(uint32_t device, char *firmware, char *dll, char *api)
{
    if (device != 1 || !device_open)
        return fail(ERR_INVALID_DEVICE_ID, "Invalid device id");
    strcpy(firmware, "1.00");
    strcpy(dll, "1.00 (stand-in)");
    strcpy(api, "04.04");
    return STATUS_NOERROR;
}

int PassThruGetLastError(char *description)
{
    if (!description)
        return ERR_NULL_PARAMETER;
    strcpy(description, last_error);
    return STATUS_NOERROR;
}

int PassThruIoctl(uint32_t channel_id, uint32_t ioctl, void *input, void *output)
{
    if (ioctl == READ_VBATT || ioctl == READ_PROG_VOLTAGE) {
        if (!output)
            return fail(ERR_NULL_PARAMETER, "No output");
        *(uint32_t *)output = ioctl == READ_VBATT ? 12600 : 0;
        return STATUS_NOERROR;
    }
    pthread_mutex_lock(&lock);
    channel *c = get(channel_id);
    int result = c ? STATUS_NOERROR : fail(ERR_INVALID_CHANNEL_ID, "Invalid channel id");
    if (c) {
        switch (ioctl) {
        case GET_CONFIG:
            for (uint32_t i = 0; input && i < ((SCONFIG_LIST *)input)->NumOfParams; i++)
                ((SCONFIG_LIST *)input)->ConfigPtr[i].Value = 0;
            break;
        case SET_CONFIG:
        case CLEAR_TX_BUFFER:
        case CLEAR_PERIODIC_MSGS:
            break;
        case CLEAR_RX_BUFFER:
            c->count = 0;
            break;
        case CLEAR_MSG_FILTERS:
            memset(c->filters, 0, sizeof c->filters);
            break;
        case FIVE_BAUD_INIT:         /* the ECUs' key bytes */
            if (!is_kline(c->protocol) || !input || !output) {
                result = fail(ERR_NOT_SUPPORTED, "Five baud initialisation is for ISO9141 and ISO14230");
                break;
            }
            ((SBYTE_ARRAY *)output)->bytes = 2;
            ((SBYTE_ARRAY *)output)->data[0] = c->protocol == ISO9141 ? 0x08 : 0x8F;
            ((SBYTE_ARRAY *)output)->data[1] = c->protocol == ISO9141 ? 0x08 : 0xE9;
            break;
        case FAST_INIT: {            /* StartCommunication (81), answered with its key bytes */
            PASSTHRU_MSG *req = input, *resp = output;
            if (c->protocol != ISO14230 || !req || !resp || req->DataSize < 4 || req->Data[3] != 0x81) {
                result = fail(ERR_NOT_SUPPORTED, "Fast initialisation is StartCommunication on ISO14230");
                break;
            }
            static const unsigned char reply[] = { 0x83, 0xF1, 0x10, 0xC1, 0xE9, 0x8F };
            memcpy(resp->Data, reply, sizeof reply);
            resp->Data[sizeof reply] = checksum(reply, sizeof reply);
            resp->DataSize = resp->ExtraDataIndex = sizeof reply + 1;
            resp->ProtocolID = ISO14230;
            break;
        }
        default:
            result = fail(ERR_INVALID_IOCTL_ID, "Invalid ioctl id");
        }
    }
    pthread_mutex_unlock(&lock);
    return result;
}
