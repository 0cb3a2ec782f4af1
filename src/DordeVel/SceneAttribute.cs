using System;

namespace DordeVel
{
    // Marks a string field that names a scene.
    [AttributeUsage(AttributeTargets.Field)]
    public class SceneAttribute : Attribute
    {
    }
}
