/*
 * Keeps the camera on the local player from a fixed downward pitch, and raises it toward a point
 * straight above the player when something blocks the view. Until Init supplies the player,
 * LateUpdate does nothing. Each frame, a capsule probe from last frame's camera spot to just in
 * front of the player's focus point moves the `obstacleness` blend smoothly toward 1 while it
 * overlaps any collider other than the player, and toward 0 otherwise. The blended position is
 * then eased in by `inertia`, and the camera looks at the player with the far plane sized from
 * distance.
 */
using UnityEngine;

public class CameraGameplay : MonoBehaviour
{
    [SerializeField]
    [Range(1, 100)]
    private float distanceInitial = 10;

    [SerializeField] 
    [Range(0, 1)] 
    private float inertia = 0.5f;

    [SerializeField]
    [Range(30, 90)] 
    private float targetAngle = 60;
    
    [SerializeField]
    private float measureToDistance;

    [SerializeField] 
    private float obstaclenessTime = 1f;

    private float obstaclenessSpeed;
    [SerializeField]
    private float obstacleness;
    
    private Player player;
    private Camera camera;

    /// <summary>
    /// The vector lies in the YZ plane and tilts down by targetAngle, so 60 degrees gives about (0,
    /// -0.866, 0.5); the up vector below gives about (0, 0.866, 0.5).
    /// </summary>
    private Vector3 targetForward => new Vector3(0, -Mathf.Sin(targetAngle * Mathf.Deg2Rad), Mathf.Cos(targetAngle * Mathf.Deg2Rad));
    private Vector3 targetUp => new Vector3(0, Mathf.Sin(targetAngle * Mathf.Deg2Rad), Mathf.Cos(targetAngle * Mathf.Deg2Rad));

    public void Init(PlayersController players)
    {
        player = players.LocalPlayer;
    }

    private void Awake()
    {
        camera = GetComponent<Camera>();
    }

    private void LateUpdate()
    {
        if (player)
        {
            // The distance grows linearly with player size, so initial 10, factor 2 and radius 3
            // give 16.
            var distance = distanceInitial + measureToDistance * player.Measure.Radius;
            var forward = targetForward;

            var playerRadius = player.Measure.Radius;
            var focusPoint = player.transform.position + player.transform.up * playerRadius;
            var positionBase = focusPoint - forward * distance;
            var positionHigh = focusPoint + new Vector3(0, distance, 0);
            // The probe uses the blend from the previous frame, because `obstacleness` is only
            // updated after the overlap test.
            var positionObstacle = Vector3.Lerp(positionBase, positionHigh, obstacleness);
            // The capsule stops one player radius short of the focus point along the view
            // direction, and its radius is one eighth of the player radius.
            var overlappedColliders = Physics.OverlapCapsule(positionObstacle, focusPoint - forward * playerRadius, playerRadius * 0.125f);
            if (System.Array.Exists(overlappedColliders, c => c.gameObject != player.gameObject))
            {
                obstacleness = Mathf.SmoothDamp(obstacleness, 1, ref obstaclenessSpeed, obstaclenessTime);
            }
            else
            {
                obstacleness = Mathf.SmoothDamp(obstacleness, 0, ref obstaclenessSpeed, obstaclenessTime);
            }
            
            var position = Vector3.Lerp(positionBase, positionHigh, obstacleness);
            if (inertia > 0)
            {
                // The camera closes a fraction of the gap each frame: inertia 0.5 at deltaTime
                // 0.02 gives Lerp(1, 0.02, 0.5) = 0.51, and inertia 1 moves it only by the
                // deltaTime fraction.
                transform.position += (position - transform.position) * Mathf.Lerp(1, Time.deltaTime, inertia);
            }
            else
            {
                transform.position = position;
            }

            transform.rotation = Quaternion.LookRotation(player.transform.position - transform.position, targetUp);
            // The far plane scales with the follow distance plus a margin of 10 units.
            camera.farClipPlane = (distance + 10) * (1.125f + Mathf.Sin(camera.fieldOfView * 0.5f) / Mathf.Tan(Mathf.PI - transform.localEulerAngles.x * Mathf.Deg2Rad));
        }
    }
}
