/*
 * Hides its GameObject once its ParticleSystem has finished, so pooled effects become idle again.
 */
using UnityEngine;

public class ParticleSystemAutoDestruct : MonoBehaviour {
	
	private ParticleSystem theParticleSystem;
	
	void OnEnable(){
		theParticleSystem = gameObject.GetComponent<ParticleSystem>();
	}
	
	void Start(){
		
	}
	
	void Update(){
		if(theParticleSystem != null && !theParticleSystem.IsAlive()){
			gameObject.SetActive(false);
		}
	}
}
