using UnityEngine;

public class DailyReward : MonoBehaviour {

    public Animator animator;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    /// <summary>
    /// The animator controller must define a "show" trigger.
    /// </summary>
    public void ShowAnim() {
        animator.SetTrigger("show");
    }
}
