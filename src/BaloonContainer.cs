/*
 * Drives one balloon crate. Each frame it can lower the object by 0.1 units until its y reaches 5,
 * and it can swing two doors open 5 degrees a frame in opposite directions. Once the first door
 * passes 85 degrees, the door swing stops and CanFallGift is set. Start records the doors'
 * starting rotations and the gift's position. Reset later uses those rotations to close the doors,
 * after parking the crate and clearing its flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BaloonContainer : MonoBehaviour 
{
	public bool OnTrack = false;
	public bool CanMoveDown = false;
	public bool CanRotateDoors = false;
	public GameObject Door1 = null;
	public GameObject Door2 = null;
	public GameObject Gift = null;
	public bool CanFallGift = false;

	Transform myTransform = null;
	Vector3 Door1OffSetRotation = Vector3.zero;
	Vector3 Door2OffSetRotation = Vector3.zero;
	public float GiftSpeed = 8.0f;

	public Vector3 OffSetPosGift = Vector3.zero;
	public Vector3 OffSetPosBallon = Vector3.zero;
	public Vector3 GiftPos = Vector3.zero;

	public Vector3 CurPos = Vector3.zero;
	Vector3 Door1Rot = Vector3.zero;
	Vector3 Door2Rot = Vector3.zero;

	void Start ()
	{
		myTransform = this.transform;
		Door1OffSetRotation = Door1.transform.rotation.eulerAngles;
		Door2OffSetRotation = Door2.transform.rotation.eulerAngles;

		OffSetPosGift = Gift.transform.position;
	}

	void Update ()
	{
		if(CanMoveDown)
		{
			// The step is a fixed 0.1 per Update rather than scaled by time, so the descent rate
			// follows the frame rate.
			if(myTransform.position.y	 > 5)
			{
				CurPos = myTransform.position;
				CurPos.y -= 0.1f;
				myTransform.position = CurPos;
			}
		}

		if(CanRotateDoors && Door1 && Door2)
		{
			Door1Rot = Door1.transform.rotation.eulerAngles;
			Door2Rot = Door2.transform.rotation.eulerAngles;

			// The check reads the rotation before this frame's step, so the doors still move once
			// more after crossing 85: at 86 the flags flip and door 1 ends at 91.
			if(Door1Rot.x > 85.0f)
			{
				CanRotateDoors = false;
				CanFallGift = true;
			}			

			Door1Rot.x  += 5;
			Door2Rot.x  -= 5;

			Door1.transform.rotation = Quaternion.Euler(Door1Rot);
			Door2.transform.rotation = Quaternion.Euler(Door2Rot);
		}

		if(CanFallGift)
		{
		}
	}

	void PlaceOnTrack (Vector3 pos)
	{
		myTransform.position = pos;
		OnTrack = true;
	}

	public void Reset ()
	{
		StartCoroutine(waitandReset());
	}

	/// <summary>
	/// Runs two seconds after Reset. It parks the crate at (50,0,0) off track, names it "Ready" and
	/// restores the door rotations captured in Start, so Start must have run first.
	/// </summary>
	IEnumerator waitandReset ()
	{
		yield return new WaitForSeconds(2);

		transform.position  = new Vector3(50, 0, 0);
		OnTrack = false;
		this.gameObject.name = "Ready";

		CanMoveDown = false;
		CanFallGift = false;

		Door1.transform.rotation = Quaternion.Euler(Door1OffSetRotation);
		Door2.transform.rotation = Quaternion.Euler(Door2OffSetRotation);

		Gift.SetActive(true);

		Gift.transform.localPosition = new Vector3(903, 206, 0);
	}
}
