/* Native launcher of the teacher program stand-in, built as WmsTeacher.exe. Mono names a managed
 * program's process after the runtime, so the library, which looks for a process named like the
 * teacher program, would never see the stand-in; this launcher carries the name. It runs
 * WmsTeacherStandIn.exe from its own folder under Mono, waits for it and ends with it. */
#include <limits.h>
#include <signal.h>
#include <stdio.h>
#include <string.h>
#include <sys/prctl.h>
#include <sys/wait.h>
#include <unistd.h>

int main(void)
{
    char program[PATH_MAX];
    ssize_t length = readlink("/proc/self/exe", program, sizeof(program) - 64);
    if (length <= 0) {
        perror("WmsTeacher: readlink");
        return 1;
    }
    program[length] = '\0';
    char *slash = strrchr(program, '/');
    strcpy(slash + 1, "WmsTeacherStandIn.exe");

    pid_t child = fork();
    if (child < 0) {
        perror("WmsTeacher: fork");
        return 1;
    }
    if (child == 0) {
        /* The stand-in ends when its launcher does. */
        prctl(PR_SET_PDEATHSIG, SIGTERM);
        execlp("mono", "mono", program, (char *)NULL);
        perror("WmsTeacher: mono");
        _exit(127);
    }
    int status = 0;
    waitpid(child, &status, 0);
    return WIFEXITED(status) ? WEXITSTATUS(status) : 1;
}
