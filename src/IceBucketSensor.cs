using UnityEngine;

/// <summary>
/// A trigger over the player's catch box that judges each tap on the balloon in reach.
/// </summary>
public class IceBucketSensor : MonoBehaviour
{
	public GameGUIFSM fsm;
	public bool succeed = false;
	public bool early = false;
	public bool earlyGift = false;
	public bool lateGift = false;

	BaloonContainer baloonInReach = null;

	// The word of each catch of the run, the last one repeating from the seventh on.
	string[] catchWords = new string[]{"Cool", "Cold", "Icy", "Chill", "TooCold", "Biting", "Freezing"};

	/// <summary>
	/// A balloon entering is in reach and starts to sink; the fourth of a row lays the next row.
	/// </summary>
	void OnTriggerEnter (Collider other)
	{
		BaloonContainer baloon = other.GetComponent<BaloonContainer>();
		if(!baloon)
		return;

		baloonInReach = baloon;
		baloon.CanMoveDown = true;
		succeed = early = earlyGift = lateGift = false;
		fsm.Touched = false;

		if(baloon.gameObject.name == "_SecondBaloon")
		fsm.PlaceBaloons();
	}

	/// <summary>
	/// A tap opens the doors of the balloon in reach: before it passes the sensor the tap is
	/// early and ends the run, after that the gift is caught.
	/// </summary>
	void Update ()
	{
		if(!Input.GetMouseButtonDown(0) || !fsm.GameTime || fsm.GameFailed || fsm.Touched || !baloonInReach)
		return;

		fsm.Touched = true;
		baloonInReach.CanRotateDoors = true;

		if(baloonInReach.transform.position.z > transform.position.z)
		{
			early = true;
			earlyGift = true;
			fsm.NoticeEffectsTextureCalling("Early");
			fsm.GameEnd();
		}
		else
		{
			succeed = true;
			fsm.currentScore++;
			fsm.tempScore++;
			fsm.SuccessSoundCall();
			fsm.TextEffectsTextureCalling(catchWords[(fsm.currentScore < catchWords.Length ? fsm.currentScore : catchWords.Length) - 1]);
		}
	}

	/// <summary>
	/// The balloon in reach leaving untouched is a miss: its gift falls behind the player and the
	/// run ends. Every balloon leaving is freed for reuse.
	/// </summary>
	void OnTriggerExit (Collider other)
	{
		BaloonContainer baloon = other.GetComponent<BaloonContainer>();
		if(!baloon)
		return;

		if(baloon == baloonInReach && !fsm.Touched)
		{
			lateGift = true;
			baloon.CanRotateDoors = true;
			fsm.NoticeEffectsTextureCalling("Miss");
			fsm.GameEnd();
		}

		baloon.Reset();
		baloonInReach = null;
	}
}
