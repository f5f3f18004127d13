/*
 * Each physics step moves the camera toward its target on the vertical axis only, then clamps its
 * height between minCamY and maxCamY. FullscreenSprite also reads these two limits to place
 * backgrounds.
 */
using UnityEngine;
using UnityEngine.UI;

public class FollowCamera : MonoBehaviour
{
    public float interpVelocity;
    public float minDistance;
    public float followDistance;
    public GameObject target;
    public Vector3 offset;
    Vector3 targetPos;
    public RawImage FluidRawImg;
    public static float ratioPosCam;
    public static float ratioPosTarget;
    public float minCamY, maxCamY, minTargetY, maxTargetY;
    // Start is called before the first frame update
    void Start()
    {
        targetPos = transform.position;
    }

    void FixedUpdate()
    {
        if (target)
        {
            Vector3 posNoZ = transform.position;
            // Using the target's z leaves only the in-plane gap to drive the move.
            posNoZ.z = target.transform.position.z;

            Vector3 targetDirection = (target.transform.position - posNoZ);

            // Speed is five times the distance, so each step covers 5·fixedDeltaTime of the gap.
            // At 0.02 s that is 10% per step, which gives an ease-out.
            interpVelocity = targetDirection.magnitude * 5f;

            targetPos = transform.position + (targetDirection.normalized * interpVelocity * Time.fixedDeltaTime);

            // x and z are dropped, so offset alone sets them.
            targetPos = new Vector3(0f, targetPos.y, 0f);
            transform.position = targetPos + offset;

            if (transform.position.y < minCamY)
                transform.position = new Vector3(transform.position.x, minCamY, transform.position.z);
            else if (transform.position.y > maxCamY)
                transform.position = new Vector3(transform.position.x, maxCamY, transform.position.z);
        }
    }
}
