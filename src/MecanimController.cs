/*
 * Drives a character each frame from the Horizontal_0 and Vertical_0 axes: vertical input moves it
 * forward through the CharacterController, horizontal input turns it, and both feed the animator's
 * Speed and Direction parameters.
 */
using UnityEngine;

public class MecanimController : MonoBehaviour {
	protected Animator animator;
	protected CharacterController controller;
	public  float	DirectionDampTime			=  .25f;
	public bool ApplyGravity = true;

	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator>();
		controller = GetComponent<CharacterController>();
		if(animator.layerCount >=2)
			animator.SetLayerWeight(1, 1);
	}
	
	// Update is called once per frame
	void Update () {
		if(animator) {
			
			//get the current state
			AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
						
			//get input
			float h = Input.GetAxis("Horizontal_0");
			float v = Input.GetAxis("Vertical_0");
			// Speed is the squared input length, so h 0.5 and v 1 give 1.25.
			animator.SetFloat("Speed",h*h+v*v);
			
			controller.Move(transform.forward*v*Time.deltaTime);
			// Full horizontal input turns the character 90 degrees per second.
			transform.Rotate(0,h*90*Time.deltaTime,0);

			animator.SetFloat("Direction",h, DirectionDampTime, Time.deltaTime);
		}
	}
}
