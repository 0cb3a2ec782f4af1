using UnityEngine;

public abstract class InputDirectionProvider : MonoBehaviour, IInputDirectionProvider
{
    private Vector2 direction;
    public Vector2 Direction
    {
        get => Vector2.ClampMagnitude(direction, 1);
        protected set => direction = value;
    }

    void OnInputDirectionProviderChanged(IInputDirectionProvider provider)
    {
        bool enable = ReferenceEquals(provider, this);
        if (enabled != enable)
        {
            enabled = enable;
        }
    }

    protected virtual void Awake()
    {
        var iController = DordeVel.SingletonScriptableObject<InputController>.Instance;
        if (iController)
        {
            iController.onDirectionProviderChanged.AddListener(OnInputDirectionProviderChanged);
        }
    }

    protected virtual void OnDestroy()
    {
        var iController = DordeVel.SingletonScriptableObject<InputController>.Instance;
        if (iController)
        {
            iController.onDirectionProviderChanged.RemoveListener(OnInputDirectionProviderChanged);
        }
    }

    protected virtual void OnEnable()
    {
        var iController = DordeVel.SingletonScriptableObject<InputController>.Instance;
        if (iController)
        {
            iController.DirectionProvider = this;
        }
    }

    protected virtual void OnDisable()
    {
        var iController = DordeVel.SingletonScriptableObject<InputController>.Instance;
        if (iController && ReferenceEquals(iController.DirectionProvider, this))
        {
            iController.DirectionProvider = null;
        }
    }
}
