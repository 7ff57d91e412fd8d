using UnityEngine;

public class CarController : MonoBehaviour
{
	public int GearMode = 1; // 1 forward, 2 reverse
	public float MaxSpeed = 20f;
	public float MaxReverseSpeed = 6f;
	public float Acceleration = 5f;
	public float BrakeForce = 15f;
	public float RollingResistance = 1f;
	public float TurnPerMeter = 8f; // degrees of yaw per meter driven at full steer
	public float MaxTurnRate = 60f;
	public float CurrentSpeed; // along the car's forward: negative when reversing

	public bool GoReverse
	{
		get { return GearMode == 2; }
	}

	Vector3 GearDirection()
	{
		return GoReverse ? -transform.forward : transform.forward;
	}

	public void Move(float steer, float throttle)
	{
		Rigidbody body = GetComponent<Rigidbody>();
		if (body == null)
		{
			return;
		}

		float speed = Mathf.Max(0f, Vector3.Dot(body.velocity, GearDirection()));
		if (throttle > 0f)
		{
			speed += Acceleration * throttle * Time.deltaTime;
		}
		else if (throttle < 0f)
		{
			speed += BrakeForce * throttle * Time.deltaTime;
		}
		else
		{
			speed -= RollingResistance * Time.deltaTime;
		}
		speed = Mathf.Clamp(speed, 0f, GoReverse ? MaxReverseSpeed : MaxSpeed);

		float turn = steer * Mathf.Min(speed * TurnPerMeter, MaxTurnRate) * Time.deltaTime;
		transform.Rotate(0f, GoReverse ? -turn : turn, 0f);

		ProcessWheels(speed / MaxSpeed);
	}

	// Drives the car at torque (0..1) of its top speed in the gear's direction: 0 stops it
	public void ProcessWheels(float torque)
	{
		Rigidbody body = GetComponent<Rigidbody>();
		if (body == null)
		{
			return;
		}

		body.velocity = GearDirection() * torque * MaxSpeed + Vector3.up * body.velocity.y;
		CurrentSpeed = Vector3.Dot(body.velocity, transform.forward);
	}
}
