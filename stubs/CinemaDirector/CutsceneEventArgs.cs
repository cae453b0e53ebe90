// Stand-in for Cinema Director's event arguments (CinemaDirector): cutscene and shot events carry no data here.
using System;

namespace CinemaDirector
{
    public class CutsceneEventArgs : EventArgs
    {
    }

    public class ShotEventArgs : EventArgs
    {
    }
}
