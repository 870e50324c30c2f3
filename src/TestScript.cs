using UnityEngine;

public class TestScript : MonoBehaviour {

	// Use this for initialization
	private bool tmpbool;
	void Start () {
		tmpbool = true;
	}
	
	// Update is called once per frame
	void Update () {
		Debug.Log(tmpbool);
	}

	/// <summary>
	/// Debug button toggles the flag, which Update also logs every frame.
	/// </summary>
	void OnGUI()
	{
		if(GUI.Button(new Rect(10,10,100,30),"Click"))
		{
			tmpbool = !tmpbool;
			Debug.Log(tmpbool);
		}
	}
}
