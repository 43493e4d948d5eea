/*
 * Moves a CharacterController-driven body along the world X axis with jumping and gravity.
 * FixedUpdate reads input only on the physics steps that follow a step whose move touched ground.
 * UpdateFacing turns the body to match the sign of the horizontal velocity that FixedUpdate stored
 * in moveDirection.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(CharacterController))]
public class PlatformWalker : MonoBehaviour
{
    public float speed = 6f;
    public float jumpSpeed = 8f;
    public float gravity = 20f;
    public float airControl;
    public bool swapXandZ;
    private Vector3 moveDirection = Vector3.zero;
    private bool grounded;

    public virtual void FixedUpdate()
    {
        // grounded starts false, so the body falls until its first move collides below. While
        // airborne, the last horizontal velocity carries over unchanged.
        if (grounded)
        {
            moveDirection = new Vector3(Input.GetAxis("Horizontal"), 0, 0);
            moveDirection *= speed;
            if (Input.GetButton("Jump")) moveDirection.y = jumpSpeed;
        }
        // Gravity builds up in y on every step. For example, at 0.02 s per step, 20 × 0.02 = 0.4
        // is subtracted from y each step.
        moveDirection.y = moveDirection.y - gravity * Time.deltaTime;
        var controller = (CharacterController) GetComponent(typeof(CharacterController));
        var flags = controller.Move(moveDirection * Time.deltaTime);
        // This flag is reused on the next physics step, so input lags contact by one step.
        grounded = (flags & CollisionFlags.CollidedBelow) != 0;
    }

    public virtual void UpdateFacing()
    {
        // The yaw only snaps between 0 and 180, and only when the current yaw is not already on
        // the matching side.
        if (moveDirection.x < 0)
            if (transform.localRotation.eulerAngles.y == 0)
            {
                var rotation = transform.localRotation;
                var eulerAngles = rotation.eulerAngles;
                eulerAngles.y = 180;
                rotation.eulerAngles = eulerAngles;
                transform.localRotation = rotation;
                return;
            }

        if (moveDirection.x > 0)
            if (0 < transform.localRotation.eulerAngles.y)
            {
                var rotation2 = transform.localRotation;
                var eulerAngles2 = rotation2.eulerAngles;
                eulerAngles2.y = 0;
                rotation2.eulerAngles = eulerAngles2;
                transform.localRotation = rotation2;
            }
    }
}
