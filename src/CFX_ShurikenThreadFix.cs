/*
 * Turns off emission on every child particle system when enabled. One frame later it turns
 * emission back on and restarts each system together with its children.
 */
using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour {
	
	ParticleSystem[] systems;
	private void OnEnable () {
		systems = GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem ps in systems) {
			ps.enableEmission = false;
		}
	 
		StartCoroutine("WaitFrame");
	}

	IEnumerator WaitFrame() {
		yield return null;
		foreach (ParticleSystem ps in systems){
			ps.enableEmission = true;
			ps.Play(true);
		}
	}
}
