/*
 * Drives a single player character from the unsuffixed input axes, and spawns a bullet each time
 * Fire1 is released. Awake records the most recently woken instance, and GetSingleton returns it.
 */
using System;
using UnityEngine;

[Serializable]
public class Player : MonoBehaviour
{
	public float speed;

	public float gravity;

	public GameObject bulletPrefab;

	private CharacterController controller;

	[NonSerialized]
	private static Player singleton;

	public Player()
	{
		speed = 2f;
		gravity = 5f;
	}

	public virtual void Awake()
	{
		// Each Player that wakes replaces the stored instance, so the last one to wake is
		// returned.
		singleton = this;
	}

	public static Player GetSingleton()
	{
		return singleton;
	}

	public virtual void Start()
	{
		controller = (CharacterController)GetComponent(typeof(CharacterController));
	}

	public virtual void Update()
	{
		float horizontal = Input.GetAxis("Horizontal");
		float vertical = Input.GetAxis("Vertical");
		Vector3 movement = new Vector3(horizontal, 0, vertical);
		// The 0.15 threshold keeps small stick noise from turning the character.
		if (movement.magnitude > 0.15f) transform.LookAt(transform.position + movement);
		// Movement is skipped only on the frame Fire1 goes down. A diagonal stick gives a
		// magnitude up to about 1.41, so diagonal speed can exceed speed.
		if (!Input.GetButtonDown("Fire1")) controller.Move(movement * speed * Time.deltaTime);
		if (Input.GetButtonUp("Fire1"))
		{
			Instantiate(bulletPrefab, transform.position, transform.rotation);
		}
	}

	public virtual void Main()
	{
	}
}
