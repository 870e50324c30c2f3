/*
 * Scrolls the first material's main texture offset by uvAnimationRate per second. Once the game
 * fails, the rate drops to zero and the two snow objects are hidden a second later.
 */
using UnityEngine;
using System.Collections;

public class ScrollingUVs : MonoBehaviour 
{
	public GameGUIFSM fsm;
	public GameObject SnowEffect;
	public GameObject FootSnow;
	public Vector2 uvAnimationRate = new Vector2( 0.5f, 0.0f );
	Vector2 uvOffset = Vector2.zero;

	void Start()
	{
	}

	void LateUpdate() 
	{	
		if(fsm.GameFailed)
		{
			uvAnimationRate = new Vector2( 0.0f, 0.0f );

			// This runs on every frame that GameFailed is true, so a new delayed coroutine starts
			// each frame.
			StartCoroutine(SnowEffectDelay());
		}

		uvOffset += ( uvAnimationRate * Time.deltaTime );
		
		if ( renderer.enabled ) 
		{
			renderer.materials[0].SetTextureOffset( "_MainTex", uvOffset );
		}
	}

	IEnumerator SnowEffectDelay ()
	{
		yield return new WaitForSeconds(1);

		SnowEffect.SetActive(false);
		FootSnow.SetActive(false);
	}
}
