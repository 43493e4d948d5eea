using UnityEngine;

/// <summary>
/// Base of the abilities a SwordzDude loads once its weapon is set.
/// </summary>
public class DudeAbility : MonoBehaviour {
	public int abilityLevel = 1;

	public virtual void OnLoadAbility(GameObject[] prefabs)
	{
	}
}
