using UnityEngine;

namespace DordeVel
{
    public static class Const
    {
        // The viewport, from 0 to 1 on both axes.
        public static readonly Rect UnitRect = new Rect(0, 0, 1, 1);
    }
}
