/*
 * While the clock runs, moves this object back along -z and jumps it to z = 200 once it passes
 * -60, so it loops. On failure, speed becomes 5. Escape quits the app.
 */
using UnityEngine;

public class cloudanim : MonoBehaviour 
{
	public GameGUIFSM fsm;
	public int speed = 2;

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		Application.Quit();
	}

	void FixedUpdate()
	{
		if(fsm.GameTime)
		{
			if(fsm.GameFailed)
			{
				speed = 5;
			}

			if(transform.position.z < -60)
			{
				Vector3 tempV3 = transform.position;
				tempV3.z = 200;
				transform.position = tempV3;				
			}
			else
			{
				rigidbody.velocity = Vector3.back * speed;
			}
		}
	}
}
