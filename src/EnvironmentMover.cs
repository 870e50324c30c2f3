/*
 * While the game clock runs, velocity points along -z with magnitude speed times the step delta;
 * otherwise it is zero.
 */
using UnityEngine;

public class EnvironmentMover : MonoBehaviour 
{
	public GameGUIFSM fsm = null;
	public int speed = 100;
	
	void FixedUpdate () 
	{
		if(fsm.GameTime)
		{
			rigidbody.velocity = Vector3.back * (speed * Time.deltaTime);
		}
		else
		{
			rigidbody.velocity = Vector3.zero;
		}
	}
}
