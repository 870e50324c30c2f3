/*
 * Places five crates from the Ballons pool along local z, each 28 to 41 units after the previous
 * one. Each placed crate is marked OnTrack so later calls skip it, and the gifts take the first
 * five Materials in order.
 */
using UnityEngine;
using System.Collections.Generic;

public class IceBucketManager : MonoBehaviour
{
	public GameObject IceBucket = null;	
	public int IceBucketCount = 10;
	public List<GameObject> Ballons = new List<GameObject>();
	public Vector3 DefPos = Vector3.zero;
	public List<Material> Materials = new List<Material>();

	Vector3 OffSetPos = Vector3.zero;
	bool bucketsOnList = false;
	float posRef = 0;

	public void PlaceBaloons()
	{
		if(Ballons.Count == 0)
		return;

		int gap = 0;

		// posRef stays 0 until one batch has run, so the first batch starts exactly at DefPos.z
		// and later ones continue past the previous last crate.
		if(posRef != 0)
		{
			DefPos.z = posRef;
			gap = Random.Range(28,42);
		}
						
		for(int i = 0; i < 5; i++)
		{
			GameObject tempBallon = null;

			// The pool needs at least five crates not yet OnTrack for this redraw loop to finish.
			do
			{
				tempBallon = Ballons[Random.Range(0, Ballons.Count)];
			}	
			while(tempBallon && tempBallon.GetComponent<BaloonContainer>().OnTrack);

			tempBallon.GetComponent<BaloonContainer>().OnTrack = true;

			DefPos.z += gap;
			tempBallon.transform.localPosition = DefPos;
			gap = Random.Range(28,42);

			if(i == 3)
			tempBallon.name = "_SecondBaloon";

			if(i == 4)
			posRef = tempBallon.transform.localPosition.z;

			tempBallon.GetComponent<BaloonContainer>().Gift.renderer.material = Materials[i];
		}		
	}

	public void PlaceIceBuckets()
	{
	}
}
