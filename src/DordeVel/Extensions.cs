/*
 * Small helpers: a random array element, an ease-out curve that overshoots, and renaming a
 * component's object with a suffix.
 */
using UnityEngine;

namespace DordeVel
{
    public static class Extensions
    {
        public static T GetRandom<T>(this T[] array)
        {
            return array[Random.Range(0, array.Length)];
        }

        // Eases out past 1 and back, s the overshoot.
        public static float BackOut(float t, float s)
        {
            t -= 1;
            // With s = 1, t = 0.75 gives 1.03125, past 1, and t = 1 gives exactly 1.
            return t * t * ((s + 1) * t + s) + 1;
        }

        public static void SetNamePostfix(this Component component, string postfix)
        {
            component.name = $"{component.name.Replace("(Clone)", string.Empty)} ({postfix})";
        }
    }
}
