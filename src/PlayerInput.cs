/*
 * Each frame reads the horizontal axis and the jump button, passes the axis to
 * PlatformMovement.Move, and calls KickBall when jump is pressed. PlatformMovement must be on the
 * same object, since Awake fetches it with GetComponent.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour
{
    private PlatformMovement platformMovement;

    private void Awake()
    {
        platformMovement = GetComponent<PlatformMovement>();
    }

    private void Update()
    {
        float horizontalDirection = Input.GetAxis(GlobalStringVars.HORIZONTAL_AXIS);
        // GetButtonDown is true only on the frame the button goes down, so holding it does not
        // call KickBall again.
        bool jumpPressed = Input.GetButtonDown(GlobalStringVars.JUMP);
        platformMovement.Move(horizontalDirection);

        if (jumpPressed == true)
        {
            platformMovement.KickBall();
        }

    }
}
