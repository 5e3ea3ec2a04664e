/*
 * Serializable pair linking a target type to a sprite name.
 */
using System;
using UnityEngine;

namespace Pelteto
{
    [Serializable]
    public class ArrowInfo
    {
        public TargetType targetType;
        public string     spriteName;
    }
}
