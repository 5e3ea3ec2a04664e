using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto.Multi
{
    /// <summary>
    /// What the game does at each step of a multiplayer session (GameManager implements it).
    /// </summary>
    public interface MultiPlayManagerCallback
    {
        void multiPlayLoggedIn(uint gameRoomId);
        void multiPlayPrepared(Action<Player> callback);
        void multiPlayStarted();
    }
}
