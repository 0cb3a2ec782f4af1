/*
 * Works as the fallback provider when no component provider is active, using input axes and named
 * buttons. It is a plain object created with new.
 */
using UnityEngine;

public class InputProviderStandard : IInputDirectionProvider, IInputButtonsProvider
{
    public Vector2 Direction => new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));

    public bool this[InputButton button]
    {
        get
        {
            // Only Attack1 is mapped. Any other button logs an error and reads as not pressed.
            switch (button)
            {
                case InputButton.Attack1:
                    return Input.GetButton("Attack1");
            }

            Debug.LogErrorFormat("Input button '{0}' is not implemented", button);
            return false;
        }
    }
}
