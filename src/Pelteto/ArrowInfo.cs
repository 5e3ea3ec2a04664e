using System;
using UnityEngine;
using Pelteto.Util;

namespace Pelteto
{
    /// <summary>
    /// Associates a target type with the arrow sprite drawn for it.
    /// </summary>
    [Serializable]
    public class ArrowInfo
    {
        public TargetType targetType;
        public string     spriteName;
    }
}
