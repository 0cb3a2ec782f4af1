/*
 * Damages Destructables the player touches, on both the first contact and every frame of contact
 * after it. Only the first contact point is checked: a target is hurt only when that point lies
 * within 120 degrees of the player's look direction, measured on the horizontal plane. Player and
 * Collider must be on the same object.
 */
using UnityEngine;

public class DamageOnCollision : Damage
{
    private Player player;
    private Collider collider;

    protected override void Awake()
    {
        base.Awake();
        player = GetComponent<Player>();
        collider = GetComponent<Collider>();
    }

    private void OnCollisionEnter(Collision collision)
    {
        OnCollisionStay(collision);
    }

    private void OnCollisionStay(Collision collision)
    {
        var destructable = collision.collider.GetComponent<Destructable>();
        if (destructable == null)
        {
            return;
        }

        var contactPoint = collision.GetContact(0).point;
        var toTargetDirection = contactPoint - collider.bounds.center;
        // Flattening the direction makes height differences ignored in the angle test.
        toTargetDirection.y = 0;
        var angle = Vector3.Angle(player.LookDirection, toTargetDirection);
        if (angle > 120)
        {
            return;    
        }
        
        ApplyDamage(destructable);
    }
}
