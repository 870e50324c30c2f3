/*
 * Drops a gift box while the shared balloon container's CanFallGift flag is set, turning it toward
 * TargetBox each frame. When it touches an object tagged boxsensor, it clears that flag and hides
 * the container's gift. It then shows GiftBoxL or GiftBoxE in the gift's place, picked by the ice
 * bucket sensor's flags.
 */
using UnityEngine;

public class Giftbox : MonoBehaviour {

	public BaloonContainer BaloonScript;
	public IceBucketSensor IceBucketSensorScript;
	public GameObject GifyBox2;
	public float turnspeed;
	public Transform TargetBox;
	public Vector3 eulerAngleVelocity = new Vector3(0, 0, 0);
	public int speed = 6;
	public GameObject GiftBoxL;
	public GameObject GiftBoxE;
	// Use this for initialization
	void Start () {
	
	}
	void FixedUpdate()
	{
		if(BaloonScript.CanFallGift)
		{
			// Translate moves along local axes by default, so the fall direction follows the
			// rotation set in Update.
			transform.Translate(Vector3.down*speed*Time.deltaTime);
		}
	}
	// Update is called once per frame
	void Update () {

		if(BaloonScript.CanFallGift)
		{

			Quaternion rotation = Quaternion.LookRotation(TargetBox.position - transform.position, Vector3.up);
			transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * turnspeed);
		}

	}
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag == "boxsensor")
		{
			BaloonScript.CanFallGift = false;


			BaloonScript.Gift.SetActive(false);
			// earlyGift is checked first, so it wins when both flags are set; with neither set, no
			// replacement box appears.
			if(IceBucketSensorScript.earlyGift)
			{
				GiftBoxL.renderer.material = BaloonScript.Gift.renderer.material;
				GiftBoxL.transform.position = BaloonScript.Gift.transform.position;
				GiftBoxL.SetActive(true);
			}
			 else if(IceBucketSensorScript.lateGift)
			{
				GiftBoxE.renderer.material = BaloonScript.Gift.renderer.material;
				GiftBoxE.transform.position = BaloonScript.Gift.transform.position;
				GiftBoxE.SetActive(true);
			}
		}
	}
}
