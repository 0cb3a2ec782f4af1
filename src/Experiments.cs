/*
 * Keeps a list of experiments and stores each one's chosen variant in PlayerPrefs under a key
 * built from the experiment name. One frame after Start, each experiment is initialized and picks
 * a random variant if none is stored yet. Every generation raises onVariantChanged with the name
 * and the stored value. GetExperiment returns only experiments that have a stored variant, and two
 * context-menu commands regenerate or delete all stored variants.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using DordeVel;

public class Experiments : Singleton<Experiments>
{
	[SerializeField] Experiment[] experiments;

	public readonly UnityEvent<string, string> onVariantChanged = new UnityEventStringString();

	private IEnumerator Start()
	{
		// Yielding a frame lets other components finish their own Start first, so listeners they
		// add, such as Statistics, are in place before the first variants are generated.
		yield return null;

		for (int i = 0; i < experiments.Length; i++)
		{
			experiments[i].Init(this);
		}
	}

	public Experiment GetExperiment(string experimentName)
	{
		for (int i = 0; i < experiments.Length; i++)
		{
			// An experiment must match by name and also have a stored variant; one with an empty
			// variants array never gets a key and yields null.
			if(experiments[i].name == experimentName && experiments[i].HasVariant)
			{
				return experiments[i];
			}
		}
		return null;
	}

	[ContextMenu("RegenerateAll")]
	void RegenerateAll()
	{
		for (int i = 0; i < experiments.Length; i++)
		{
			experiments[i].GenerateVariant();
		}
	}
	

	[ContextMenu("RemoveAll")]
	void RemoveAll()
	{
		for (int i = 0; i < experiments.Length; i++)
		{
			experiments[i].RemoveVariant();
		}
	}

	[Serializable]
	public class Experiment
	{
		[SerializeField] internal string name;
		[SerializeField] internal string[] variants;

		/// <summary>
		/// Set by Init; GenerateVariant raises the event through it.
		/// </summary>
		Experiments owner;

		string KeyVariant => $"experiment_{name}_variant";

		public void Init(Experiments owner)
		{
			this.owner = owner;
			if(!PlayerPrefs.HasKey(KeyVariant))
			{
				GenerateVariant();
			}
			else
			{
				Debug.LogFormat("Experiment: {0}={1}", name, Variant);
			}
		}

		public string Variant
		{
			get
			{
				// Reading Variant can itself generate and store a value when the key is missing.
				if(!PlayerPrefs.HasKey(KeyVariant))
				{
					GenerateVariant();
				}
				return PlayerPrefs.GetString(KeyVariant);
			}
		}

		internal void GenerateVariant()
		{
			if(variants != null && variants.Length > 0)
			{
				PlayerPrefs.SetString(KeyVariant, variants.GetRandom());
				Debug.LogFormat("Experiment: {0}={1}", name, Variant);
			}
			else
			{
				PlayerPrefs.DeleteKey(KeyVariant);
			}
			// Raised in both branches, so listeners also hear when a variant is cleared because
			// the array is empty.
			owner.onVariantChanged.Invoke(name, PlayerPrefs.GetString(KeyVariant));
		}

		public bool HasVariant => PlayerPrefs.HasKey(KeyVariant);

        internal void RemoveVariant()
        {
			// Unlike GenerateVariant, this deletes the key without raising onVariantChanged.
			PlayerPrefs.DeleteKey(KeyVariant);
        }
    }

	class UnityEventStringString : UnityEvent<string, string> { }


}
