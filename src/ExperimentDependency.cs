/*
 * Decides whether the running experiment variant is one of a configured set, and announces the
 * result through onSatisfied. Start subscribes to variant changes on the Experiments singleton and
 * applies the current variant at once. If the experiment is not available yet, Start falls back to
 * CheckExperiment, which polls until it is. Subclasses attach their own reaction to onSatisfied in
 * Awake, which runs before Start, so they hear the first result.
 */
using UnityEngine;
using UnityEngine.Events;

public class ExperimentDependency : MonoBehaviour
{
    public DordeVel.UnityEventBool onSatisfied = new DordeVel.UnityEventBool();

    [SerializeField]
    private string experiment;
    [SerializeField]
    private string[] variants;

    private bool satisfied;
    public bool Satisfied
    {
        get => satisfied;
        // Stores the value, then invokes onSatisfied with it, even when the value is unchanged.
        private set => onSatisfied.Invoke(satisfied = value);
    }

    protected virtual void Start()
    {
        var experiments = DordeVel.Singleton<Experiments>.Instance;
        experiments.onVariantChanged.AddListener(OnExperimentVariant);
        var e = experiments.GetExperiment(experiment);
        if (e != null)
        {
            OnExperimentVariant(e.name, e.Variant);
        }
        else
        {
            CheckExperiment();
            return;
        }

        // Invokes onSatisfied again with the current value, so listeners hear a value here even if
        // OnExperimentVariant returned early on a name mismatch.
        Satisfied = Satisfied;
    }

    protected virtual void OnDestroy()
    {
        DordeVel.Singleton<Experiments>.Instance.onVariantChanged.RemoveListener(OnExperimentVariant);
    }

    void CheckExperiment()
    {
        var experiments = DordeVel.Singleton<Experiments>.Instance;
        var e = experiments.GetExperiment(experiment);
        if (e != null)
        {
            OnExperimentVariant(e.name, e.Variant);
            return;
        }

        // Retries every 0.125 seconds with no limit until GetExperiment returns the experiment.
        Invoke(nameof(CheckExperiment), 0.125f);
    }

    private void OnExperimentVariant(string experimentName, string variantName)
    {
        // Variant events for other experiments arrive through the same shared listener and are
        // ignored.
        if (experimentName != experiment)
        {
            return;
        }

        // An empty variants array never matches, so Satisfied becomes false.
        for (int i = 0; i < variants.Length; i++)
        {
            if (variants[i] == variantName)
            {
                Satisfied = true;
                return;
            }
        }

        Satisfied = false;
    }
}
