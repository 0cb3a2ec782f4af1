/*
 * A player actor that moves by setting its Rigidbody velocity each physics step, only while the
 * game has started: from input when local, from chase-or-wander steering otherwise. Init names it,
 * keeps its object on death and hands the death to PlayersController, and adds each victim's
 * Measure to its own. Enabling it revives it if dead. Players rank by Measure, largest first, ties
 * broken by color hue.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DordeVel;

[RequireComponent(typeof(Measure), typeof(Destructable), typeof(Rigidbody))]
public class Player : MonoBehaviour
{
    public static readonly IComparer<Player> Comparer = new RatingComparer();

    [SerializeField]
    private float speed = 8;

    [SerializeField]
    private ObjectsInTrigger sensor;

    [SerializeField]
    private float wanderRadius = 40;

    [SerializeField]
    [Range(0.1f, 10)]
    private float wanderPeriod = 3;

    private PlayersController players;
    private float colorHue;
    private Rigidbody body;
    private Destructable prey;
    private Vector3 wanderTarget;
    private float wanderTime;

    public readonly UnityEvent<bool> onEnabled = new UnityEventBool();

    public Measure Measure { get; private set; }
    public Destructable Destructable { get; private set; }
    public Vector3 LookDirection { get; private set; } = Vector3.forward;
    /// <summary>
    /// False until Init has given it a PlayersController.
    /// </summary>
    public bool IsLocal => players && players.LocalPlayer == this;
    public string Name { get; private set; }

    public void Init(PlayersController players, float colorHue)
    {
        this.players = players;
        this.colorHue = colorHue;

        var names = UserInfo.Instance.names;
        // Others take names in turn by the players already listed: with the ten default names and
        // three listed, this is names[3], Mauler; at eleven it wraps to names[1], Brick.
        Name = IsLocal ? Singleton<UserController>.Instance.Nickname : names[players.players.Count % names.Length];
        name = Name;

        Destructable.DestroyOnDie = false;
        Destructable.onDie.AddListener(() => players.Despawn(this));
        // Growth by kills: Measure 8 eating a victim of 2 becomes 10.
        GetComponent<Damage>().onKill.AddListener(victim => Measure.Value += victim.Measure.Value);
    }

    public Color GetColor() => GetColor(1);

    public Color GetColor(float brightness) => Color.HSVToRGB(colorHue, 1, brightness);

    private void Awake()
    {
        Measure = GetComponent<Measure>();
        Destructable = GetComponent<Destructable>();
        body = GetComponent<Rigidbody>();
    }

    private void OnEnable()
    {
        // A player enabled again after dying comes back alive.
        if (!Destructable.IsAlive)
        {
            Destructable.IsAlive = true;
        }
        onEnabled.Invoke(true);
    }

    private void OnDisable()
    {
        body.velocity = Vector3.zero;
        onEnabled.Invoke(false);
    }

    private void FixedUpdate()
    {
        var gameplay = Gameplay.Instance;
        if (!gameplay || !gameplay.Game.IsStarted)
        {
            body.velocity = Vector3.zero;
            return;
        }

        var direction = IsLocal ? InputController.Instance.DirectionProvider.Direction : Steer();
        var movement = new Vector3(direction.x, 0, direction.y);
        // Input is not normalized, so a half-tilted stick gives half speed; Steer returns unit
        // length or zero.
        body.velocity = movement * speed;
        // Below 0.1 of input length (0.01 squared) the old facing is kept, so an idle player keeps
        // its direction.
        if (movement.sqrMagnitude > 0.01f)
        {
            LookDirection = movement.normalized;
        }
    }

    // Toward the last smaller thing that the sensor held while it lives, else toward a point of the city drawn now and then.
    private Vector2 Steer()
    {
        var target = sensor ? sensor.AnyCollider : null;
        var found = target ? target.GetComponentInParent<Destructable>() : null;
        // Only a living Destructable strictly smaller than this player becomes prey; once chosen,
        // it is chased until it dies or a new one is found, without its size being checked again.
        if (found && found.IsAlive && found.Measure.Value < Measure.Value)
        {
            prey = found;
        }

        var position = transform.position;
        if (prey && prey.IsAlive)
        {
            var toPrey = prey.transform.position - position;
            return new Vector2(toPrey.x, toPrey.z).normalized;
        }

        // A new wander point comes when the period runs out or when this player is within its own
        // radius of the point; points lie within wanderRadius of the world origin, not of the
        // player.
        if (wanderTime < Time.timeSinceLevelLoad || (wanderTarget - position).magnitude < Measure.Radius)
        {
            wanderTime = Time.timeSinceLevelLoad + wanderPeriod;
            var point = Random.insideUnitCircle * wanderRadius;
            wanderTarget = new Vector3(point.x, 0, point.y);
        }
        var toWander = wanderTarget - position;
        return new Vector2(toWander.x, toWander.z).normalized;
    }

    private class RatingComparer : IComparer<Player>
    {
        public int Compare(Player a, Player b)
        {
            // Larger Measure first; equal Measures fall back to hue ascending.
            int byMeasure = b.Measure.Value.CompareTo(a.Measure.Value);
            return byMeasure != 0 ? byMeasure : a.colorHue.CompareTo(b.colorHue);
        }
    }
}
