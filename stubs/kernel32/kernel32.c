/*
 * Stand-in for the few Windows kernel32 functions the program calls (there is no kernel32 here):
 * LoadLibraryA, GetProcAddress and FreeLibrary over dlopen/dlsym/dlclose, for the J2534 driver
 * loader; and CreateEventA, SetEvent, ResetEvent, WaitForSingleObject and CloseHandle over an
 * eventfd, for the event handle the Vector CAN library stand-in signals and the program waits on.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <poll.h>
#include <stdint.h>
#include <sys/eventfd.h>
#include <unistd.h>

#define WAIT_OBJECT_0 0x00000000
#define WAIT_TIMEOUT 0x00000102
#define WAIT_FAILED 0xFFFFFFFF
#define INFINITE 0xFFFFFFFF

static int last_error;

void *LoadLibraryA(const char *file)
{
    void *module = dlopen(file, RTLD_NOW | RTLD_LOCAL);
    last_error = module ? 0 : 126; /* ERROR_MOD_NOT_FOUND */
    return module;
}

void *GetProcAddress(void *module, const char *name)
{
    void *address = dlsym(module, name);
    last_error = address ? 0 : 127; /* ERROR_PROC_NOT_FOUND */
    return address;
}

int FreeLibrary(void *module)
{
    return dlclose(module) == 0;
}

int GetLastError(void)
{
    return last_error;
}

/* Handles are eventfd descriptors plus one, so that no valid handle is 0 (NULL). */
intptr_t CreateEventA(void *attributes, int manualReset, int initialState, const char *name)
{
    (void)attributes; (void)manualReset; (void)name;
    int fd = eventfd(initialState ? 1 : 0, EFD_NONBLOCK);
    return fd < 0 ? 0 : fd + 1;
}

int SetEvent(intptr_t handle)
{
    uint64_t one = 1;
    return write((int)handle - 1, &one, sizeof one) == sizeof one;
}

int ResetEvent(intptr_t handle)
{
    uint64_t value;
    while (read((int)handle - 1, &value, sizeof value) == sizeof value)
        ;
    return 1;
}

/* Waits until the event is set, then resets it (an auto-reset event). */
uint32_t WaitForSingleObject(intptr_t handle, uint32_t milliseconds)
{
    struct pollfd p = { (int)handle - 1, POLLIN, 0 };
    int r = poll(&p, 1, milliseconds == INFINITE ? -1 : (int)milliseconds);
    if (r < 0)
        return WAIT_FAILED;
    if (r == 0)
        return WAIT_TIMEOUT;
    ResetEvent(handle);
    return WAIT_OBJECT_0;
}

int CloseHandle(intptr_t handle)
{
    return close((int)handle - 1) == 0;
}
