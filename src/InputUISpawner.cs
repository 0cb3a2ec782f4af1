/*
 * Keeps one instance of the chosen direction-provider prefab as a child. It replaces that instance
 * whenever the controller's saved index changes. Each new instance becomes the active provider
 * when it enables.
 */
using UnityEngine;

public class InputUISpawner : MonoBehaviour
{
    private InputDirectionProvider directionProvider;

    void Awake()
    {
        var inputController = DordeVel.SingletonScriptableObject<InputController>.Instance;
        inputController.onDirectionProviderIndexChanged.AddListener(OnDirectionProviderChanged);
        // Spawns the saved choice at once, because the event fires only on later changes.
        OnDirectionProviderChanged(inputController.DirectionProviderIndex);
    }

    void OnDestroy()
    {
        DordeVel.SingletonScriptableObject<InputController>.Instance.onDirectionProviderIndexChanged.RemoveListener(OnDirectionProviderChanged);
    }

    void OnDirectionProviderChanged(int index)
    {
        if (directionProvider)
        {
            // The old provider's OnDisable hands control back before it is destroyed.
            Destroy(directionProvider.gameObject);
        }

        var inputController = DordeVel.SingletonScriptableObject<InputController>.Instance;
        var providerPrefab = inputController.GetDirectionProviderPrefab(index);
        if (providerPrefab)
        {
            // Parenting under this object lets UI providers find the canvas above them.
            directionProvider = Object.Instantiate(providerPrefab, transform);
        }
    }
}
