/*
 * Gives one shared asset that knows which direction provider is active and which provider prefab
 * the player picked. Providers register themselves through DirectionProvider, and every change is
 * broadcast on onDirectionProviderChanged. The chosen prefab index is stored in PlayerPrefs,
 * clamped to the serialized prefab array, and broadcast on onDirectionProviderIndexChanged.
 * Spawners listen for that event.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "InputController", menuName = "InputController")]
public class InputController : DordeVel.SingletonScriptableObject<InputController>
{
    private IInputDirectionProvider directionProvider = new InputProviderStandard();

    public IInputDirectionProvider DirectionProvider
    {
        get => directionProvider;
        set
        {
            // Null falls back to a new keyboard and axis provider, so readers of DirectionProvider
            // get a provider whenever it was set through here. The event fires even when the same
            // provider is assigned again.
            directionProvider = value ?? new InputProviderStandard();
            onDirectionProviderChanged.Invoke(directionProvider);
        }
    }

    public readonly UnityEngine.Events.UnityEvent<IInputDirectionProvider> onDirectionProviderChanged = new UnityEventIInputDirectionProvider();

    [SerializeField]
    private InputDirectionProvider[] directionProviders;

    private const string directionProviderIndexKey = "InputController_DirectionProviderIndex";

    public int DirectionProviderIndex
    {
        // The stored value is clamped on every read. For example, a saved 7 with three prefabs
        // reads as 2.
        get => Mathf.Clamp(PlayerPrefs.GetInt(directionProviderIndexKey, 0), 0, directionProviders.Length - 1);
        set
        {
            // Only the clamped value is saved and sent to listeners.
            value = Mathf.Clamp(value, 0, directionProviders.Length - 1);
            PlayerPrefs.SetInt(directionProviderIndexKey, value);
            onDirectionProviderIndexChanged.Invoke(value);
        }
    }

    public readonly UnityEngine.Events.UnityEvent<int> onDirectionProviderIndexChanged = new DordeVel.UnityEventInt();

    /// <summary>
    /// The default of -1, or any out-of-range index, falls back to the saved choice.
    /// </summary>
    public InputDirectionProvider GetDirectionProviderPrefab(int index = -1)
    {
        if (index < 0 || index >= directionProviders.Length)
        {
            index = DirectionProviderIndex;
        }

        return directionProviders[index];
    }

    private class UnityEventIInputDirectionProvider : UnityEngine.Events.UnityEvent<IInputDirectionProvider>
    {
    }
}
