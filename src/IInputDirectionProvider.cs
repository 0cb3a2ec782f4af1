/*
 * A source of a 2D movement direction; Player maps x to world x and y to world z.
 */
using UnityEngine;

public interface IInputDirectionProvider
{
    Vector2 Direction { get; }
}
