/*
 * Drives direction from device tilt, locks the screen to portrait while active, and turns the
 * gyroscope on and off with the component.
 */
using UnityEngine;

public class InputProviderGyroscope : InputDirectionProvider
{
    [SerializeField, Range(1, 100)]
    private float sensitivity = 20;

    protected override void OnEnable()
    {
        // Sensor updates follow the physics step that FixedUpdate reads on.
        Input.gyro.updateInterval = Time.fixedDeltaTime;
        Input.gyro.enabled = true;
        Screen.orientation = ScreenOrientation.Portrait;
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        Input.gyro.enabled = false;
        Screen.orientation = ScreenOrientation.AutoRotation;
        base.OnDisable();
    }

    private void FixedUpdate()
    {
        var acceleration = Input.acceleration;
        // Adds 0.1 to y, then scales. With sensitivity 20, a tilt of x 0.05 already gives 1, the
        // most the Direction getter returns.
        Direction = new Vector2(acceleration.x, acceleration.y + 0.1f) * sensitivity;
    }
}
