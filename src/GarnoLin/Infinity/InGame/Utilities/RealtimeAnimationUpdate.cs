using UnityEngine;

namespace GarnoLin.Infinity.InGame.Utilities
{
public class RealtimeAnimationUpdate : MonoBehaviour {

        private Animation anim;
	// Use this for initialization
	void Start () {
	    anim = this.GetComponent<Animation>();
	}

	// Update is called once per frame
	void Update () {
	    foreach (AnimationState state in anim)
	    {
	        if (state.weight > 0 && Time.timeScale == 0)
	        {
                state.time += Time.unscaledDeltaTime;
	        }
	    }
	}
}
}
