using UnityEngine;

public class InputUISpawner : MonoBehaviour
{
    private InputDirectionProvider directionProvider;

    void Awake()
    {
        var iController = DordeVel.SingletonScriptableObject<InputController>.Instance;
        iController.onDirectionProviderIndexChanged.AddListener(OnDirectionProviderChanged);
        OnDirectionProviderChanged(iController.DirectionProviderIndex);
    }

    void OnDestroy()
    {
        DordeVel.SingletonScriptableObject<InputController>.Instance.onDirectionProviderIndexChanged.RemoveListener(OnDirectionProviderChanged);
    }

    void OnDirectionProviderChanged(int index)
    {
        if (directionProvider)
        {
            Destroy(directionProvider.gameObject);
        }

        var iController = DordeVel.SingletonScriptableObject<InputController>.Instance;
        var providerPrefab = iController.GetDirectionProviderPrefab(index);
        if (providerPrefab)
        {
            directionProvider = Object.Instantiate(providerPrefab, transform);
        }
    }
}
