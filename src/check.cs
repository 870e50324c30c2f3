using UnityEngine;

public class check : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// Any collision at all deactivates this object.
	/// </summary>
	void OnCollisionEnter(Collision other)
	{
		transform.gameObject.SetActive(false);
	}
}
