/*
 * Stand-in for a serial line's modem signals, for tests and tries on a pseudo-terminal.
 * Mono's SerialPort asks the port for its modem lines (TIOCMGET, TIOCMBIS, TIOCMBIC, TIOCMSET),
 * which a pseudo-terminal refuses with ENOTTY. Loaded with LD_PRELOAD, this answers those four
 * requests as a line with no signals would when the real call fails with ENOTTY, and passes every
 * other call through unchanged.
 * Build: gcc -shared -fPIC -o ptyshim.so ptyshim.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    void *arg;
    int result;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);

    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMBIS || request == TIOCMBIC || request == TIOCMSET)) {
        if (request == TIOCMGET)
            *(int *)arg = 0;
        return 0;
    }
    return result;
}
