// Stand-in for Cinema Director (CinemaDirector.CutsceneEventArgs, CutsceneHandler): what a cutscene
// event hands its listeners.
using System;

namespace CinemaDirector
{
    public delegate void CutsceneHandler(object sender, CutsceneEventArgs e);

    public class CutsceneEventArgs : EventArgs
    {
    }
}
