// Part of the stand-in for the Unity engine: Rigidbody2D, moved by the physics step (gravity, velocity, MovePosition/MoveRotation).
namespace UnityEngine
{
	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1f;
		public bool isKinematic;

		float bodyRotation;
		bool hasMovePosition, hasMoveRotation;
		Vector2 targetPosition;
		float targetRotation;

		public Rigidbody2D() { Physics2D.bodies.Add(this); }

		// Degrees about z. It is not wrapped, so it keeps counting past 360, and follows the
		// transform when a script turns the transform itself.
		public float rotation
		{
			get
			{
				float z = transform.eulerAngles.z;
				if (Mathf.Abs(Mathf.Repeat(bodyRotation - z + 180f, 360f) - 180f) > 0.001f) bodyRotation = z;
				return bodyRotation;
			}
			set { bodyRotation = value; SetTransformRotation(value); }
		}

		// Both take effect at the next physics step, as in the engine.
		public void MovePosition(Vector2 position) { targetPosition = position; hasMovePosition = true; }
		public void MoveRotation(float angle) { targetRotation = angle; hasMoveRotation = true; }

		// Bodies never fall asleep in the stand-in, so there is nothing to wake.
		public void WakeUp() { }

		void SetTransformRotation(float angle)
		{
			Vector3 e = transform.eulerAngles;
			transform.rotation = Quaternion.Euler(e.x, e.y, angle);
		}

		internal void Step(float dt)
		{
			float rot = rotation;
			Vector3 pos = transform.position;
			if (hasMovePosition) { pos.x = targetPosition.x; pos.y = targetPosition.y; }
			if (hasMoveRotation) rot = targetRotation;
			if (!hasMovePosition)
			{
				if (!isKinematic) velocity += Physics2D.gravity * gravityScale * dt;
				pos.x += velocity.x * dt;
				pos.y += velocity.y * dt;
			}
			hasMovePosition = hasMoveRotation = false;
			if (pos != transform.position) transform.position = pos;
			if (rot != bodyRotation) { bodyRotation = rot; SetTransformRotation(rot); }
		}
	}
}
