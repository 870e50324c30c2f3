using UnityEngine;

public class Boxsensor : MonoBehaviour {
	
	public BaloonContainer BaloonScript;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Freezes the balloon's gift and stops its fall when any giftbox-tagged collider enters.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if(other.gameObject.tag =="giftbox")
		{
			BaloonScript.Gift.rigidbody.isKinematic = true;
			other.transform.gameObject.GetComponent<Giftbox>().BaloonScript.CanFallGift = false;

		}
	
	}

	
}
