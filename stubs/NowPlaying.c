/* Stand-in for NowPlaying, the program the launcher starts, which can't be had here:
   it stays running until it is ended and does nothing else. */
#include <unistd.h>

int main(void)
{
    for (;;)
    {
        pause();
    }
}
