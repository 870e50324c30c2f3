/*
 * Reacts when a giftbox-tagged object enters this trigger and the ice bucket sensor reports
 * success. It shows child objects 1 through fsm.tempScore and hides the incoming box. A tempScore
 * above four also starts the Giftup particles and a delayed coroutine that hides the children and
 * sets tempScore to zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GiftboxCollision : MonoBehaviour {

	
	public IceBucketSensor IceBucketSensorScript;

	public GameObject Giftbox1;
    public GameObject Giftbox2;
    public GameObject Giftbox3;
    public GameObject Giftbox4;
	public GameObject Giftbox5;
	public GameObject Giftbox6;
	public GameObject Giftbox7;
	public GameGUIFSM fsm;
	public List<GameObject> Giftup = new List<GameObject>();
	public GameObject RingParticleEffect;
	public IceBucketSensor EarlyRef;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag=="giftbox")
		{

			if(IceBucketSensorScript.succeed )
			{
				if(fsm.currentScore>=1 && IceBucketSensorScript.succeed && !EarlyRef.early )
				{
					RingParticleEffect.SetActive(true);
					RingParticleEffect.particleSystem.enableEmission=true;
				}

				for(int i=1;i<=fsm.tempScore;i++)
				{ 
					
					// Child 0 is skipped here; for example, a tempScore of 3 activates children 1,
					// 2 and 3.
					transform.GetChild(i).gameObject.SetActive(true);

					// This check sits inside the loop, so with a tempScore of 5 the coroutine and
					// particle loop run five times.
					if(fsm.tempScore >4 )
					{

						StartCoroutine(waitboxDisAppear());
						for(int j = 0; j<Giftup.Count; j++)
						{
							Giftup[j].SetActive(true);
							Giftup[j].particleSystem.enableEmission=true;

						}
					}
				}

				other.gameObject.SetActive(false);

			}
		}
	}
	IEnumerator waitboxDisAppear()
	{
		yield return new WaitForSeconds(0.25f);
		int k = 0;
		// The <= bound hides children 0 through tempScore, which includes child 0.
		while(k<=fsm.tempScore)
		{
			transform.GetChild(k).gameObject.SetActive(false);
			k++;
		}
		fsm.tempScore = 0;
	}
}
