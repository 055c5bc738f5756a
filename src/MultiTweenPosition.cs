/*
 * Moves its object around the position array in a loop, starting from Start. Each StartTween call
 * tweens from the current point to the next, wrapping to the first after the last, and registers
 * itself as the finish callback so the legs chain on. StartDelay applies to every leg.
 */
using UnityEngine;

public class MultiTweenPosition : MonoBehaviour {

    public Vector3[] position;

    public float StartDelay;
    public float Duration = 1f;

    int idx;

	void Start ()
    {
        StartTween();
	}
	
	void Update () 
    {
		
	}


    public void StartTween()
    {
        if (position == null) return;
        if (position.Length < 1) return;

        TweenPosition tempTP = GetComponent<TweenPosition>();
        if (tempTP == null) tempTP = this.gameObject.AddComponent<TweenPosition>();

        tempTP.from = position[idx];
        idx++;
        // With three points the legs run 0→1, 1→2, 2→0, then repeat.
        if (idx >= position.Length) idx = 0;
        tempTP.to = position[idx];
        tempTP.duration = Duration;
        tempTP.delay = StartDelay;

        tempTP.SetOnFinished(StartTween);

        tempTP.enabled = true;
        tempTP.ResetToBeginning();
    }

}
