/*
 * Moves a randomly chosen terrain piece, other than the given one, to sit terrainHeight further
 * along z than the given piece's parent.
 */
using UnityEngine;

public class EnvironmentManager : MonoBehaviour 
{
	public NextTerrainSensor[] terrainSensors;
	public float terrainHeight = 2900;
	Vector3 nextPoint = Vector3.zero;

	public void SwapRandomTerrain (NextTerrainSensor terrainSen) 
	{
		try
		{
			NextTerrainSensor nextTerrain;
			
			// Redraws until the pick differs from terrainSen, so the array must hold at least one
			// other sensor for this loop to finish.
			do
			{
				 nextTerrain = terrainSensors[Random.Range(0, terrainSensors.Length)];
			}
			while(nextTerrain == terrainSen);
			
			nextPoint  = terrainSen.transform.parent.position;
			nextPoint.z += terrainHeight;
			nextTerrain.transform.parent.position = nextPoint;
		}
		catch(System.Exception e)
		{
			Debug.Log(e.Message + " @ error happen while swapping the terrain!");
		}

	}
}
