/*
 * Serves as the base for MonoBehaviour direction sources. A provider becomes active in the
 * InputController by being enabled, and the change is broadcast to every other provider. Each
 * listening provider enables itself only when the broadcast names it, so enabling one provider
 * disables the rest. Subclasses write Direction, and readers get it limited to unit length.
 */
using UnityEngine;

public abstract class InputDirectionProvider : MonoBehaviour, IInputDirectionProvider
{
    private Vector2 direction;
    public Vector2 Direction
    {
        // Caps length at 1 but keeps direction. For example, (3, 4) reads as (0.6, 0.8). Shorter
        // vectors pass unchanged.
        get => Vector2.ClampMagnitude(direction, 1);
        protected set => direction = value;
    }

    void OnInputDirectionProviderChanged(IInputDirectionProvider provider)
    {
        // Providers other than the newly active one switch off, which runs their OnDisable. The
        // enabled check skips redundant toggles.
        bool enable = ReferenceEquals(provider, this);
        if (enabled != enable)
        {
            enabled = enable;
        }
    }

    protected virtual void Awake()
    {
        var inputController = DordeVel.SingletonScriptableObject<InputController>.Instance;
        if (inputController)
        {
            inputController.onDirectionProviderChanged.AddListener(OnInputDirectionProviderChanged);
        }
    }

    protected virtual void OnDestroy()
    {
        var inputController = DordeVel.SingletonScriptableObject<InputController>.Instance;
        if (inputController)
        {
            inputController.onDirectionProviderChanged.RemoveListener(OnInputDirectionProviderChanged);
        }
    }

    /// <summary>
    /// Setting itself as the provider fires the change event, and that event disables every other
    /// listening provider.
    /// </summary>
    protected virtual void OnEnable()
    {
        var inputController = DordeVel.SingletonScriptableObject<InputController>.Instance;
        if (inputController)
        {
            inputController.DirectionProvider = this;
        }
    }

    protected virtual void OnDisable()
    {
        var inputController = DordeVel.SingletonScriptableObject<InputController>.Instance;
        // Only the active provider clears itself. A provider switched off by the broadcast leaves
        // the new one in place. Clearing makes the controller fall back to the standard provider.
        if (inputController && ReferenceEquals(inputController.DirectionProvider, this))
        {
            inputController.DirectionProvider = null;
        }
    }
}
