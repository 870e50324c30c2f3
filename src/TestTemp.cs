/*
 * Each button click picks a random colour with red 0.2–0.7, green 0.4–0.9 and blue 0.1–0.6, and
 * applies it to the light and to myGo's material.
 */
using UnityEngine;

public class TestTemp : MonoBehaviour 
{
	private bool tmpBool = false;
	public Light mylight;
	public GameObject myGo;
	float rF;
	float gF;
	float bF;


	void OnGUI() 
	{
		if(GUI.Button(new Rect(10,10,100,50), "Click"))
		{
			rF = Random.Range(0.2f, 0.7f);
			gF = Random.Range(0.4f, 0.9f);
			bF = Random.Range(0.1f, 0.6f);

			// Both branches apply the same new colour, so every click changes it whichever way
			// tmpBool flips.
			tmpBool = !tmpBool;

			if(tmpBool)
			{
				Color tmpColor = new Color(rF, gF, bF);

				mylight.color = tmpColor;

				myGo.renderer.material.color = tmpColor;
			}

			if(!tmpBool)
			{
				Color tmpColor = new Color(rF, gF, bF);

				mylight.color = tmpColor;
				
				myGo.renderer.material.color = tmpColor;
			}
		}
	}
}
