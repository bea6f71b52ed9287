/* Stand-in for the game: prints its name and arguments on one line, then waits until it is ended. */
#include <stdio.h>
#include <unistd.h>

int main(int argc, char **argv)
{
    printf("chocolate-doom");
    for (int i = 1; i < argc; i++)
    {
        printf(" %s", argv[i]);
    }
    printf("\n");
    fflush(stdout);
    pause();
    return 0;
}
