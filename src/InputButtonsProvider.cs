/*
 * Holds the pressed state of each input button as one bit in an int, so UI buttons can set states
 * and readers can query them.
 */
using UnityEngine;

public class InputButtonsProvider : MonoBehaviour, IInputButtonsProvider
{
    public bool this[InputButton button]
    {
        // The enum value is the bit position. For example, value 3 uses mask 8. C# masks int shift
        // counts to five bits, so value 32 would reuse bit 0.
        get => (buttonsBitMap & (1 << (int)button)) != 0;
        set
        {
            if (value)
            {
                buttonsBitMap |= (1 << (int)button);
            }
            else
            {
                buttonsBitMap &= ~(1 << (int)button);
            }
        }
    }

    private int buttonsBitMap;
}
