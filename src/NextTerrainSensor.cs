using UnityEngine;

/// <summary>
/// Sits on a child of each terrain piece; when the player reaches it, another terrain is moved
/// one terrainHeight ahead of this one.
/// </summary>
public class NextTerrainSensor : MonoBehaviour
{
	public EnvironmentManager envManager;

	void OnTriggerEnter (Collider other)
	{
		if(other.gameObject.tag == "Player")
		{
			envManager.SwapRandomTerrain(this);
		}
	}
}
