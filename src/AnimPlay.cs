using UnityEngine;

/// <summary>
/// Plays the character's clips on its legacy Animation.
/// </summary>
public class AnimPlay : MonoBehaviour
{
	public string DispointClip = "Dispoint";

	/// <summary>
	/// GameGUIFSM calls this when a run ends.
	/// </summary>
	public void PlayAnimDispoint ()
	{
		animation.Play(DispointClip);
	}
}
