// Stand-in for UnityEngine.Rigidbody2D: moves its transform by velocity under gravity in the stand-in's physics step.
namespace UnityEngine
{
	public partial class Rigidbody2D : Component, ISimBody
	{
		Vector2 linear;
		float angular;
		Vector2 force;
		float torque;
		bool moveQueued;
		Vector2 moveTarget;

		public Rigidbody2D()
		{
			Physics2D.World.Add(this);
		}

		public RigidbodyType2D bodyType { get; set; }
		public float gravityScale { get; set; } = 1f;
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool simulated { get; set; } = true;
		public RigidbodyConstraints2D constraints { get; set; }
		public PhysicsMaterial2D sharedMaterial { get; set; }

		public bool isKinematic
		{
			get { return bodyType == RigidbodyType2D.Kinematic; }
			set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
		}

		public bool freezeRotation
		{
			get { return (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; }
			set { constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation; }
		}

		public Vector2 velocity
		{
			get { return linear; }
			set { linear = bodyType == RigidbodyType2D.Static ? Vector2.zero : value; }
		}

		public Vector2 linearVelocity
		{
			get { return velocity; }
			set { velocity = value; }
		}

		public float angularVelocity
		{
			get { return angular; }
			set { angular = bodyType == RigidbodyType2D.Static ? 0f : value; }
		}

		public Vector2 position
		{
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}

		public float rotation
		{
			get { return transform.eulerAngles.z; }
			set { transform.rotation = Quaternion.Euler(0f, 0f, value); }
		}

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (bodyType != RigidbodyType2D.Dynamic)
				return;
			if (mode == ForceMode2D.Impulse)
				linear += force / mass;
			else
				this.force += force;
		}

		public void AddForceY(float force, ForceMode2D mode = ForceMode2D.Force) => AddForce(new Vector2(0f, force), mode);

		public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
		{
			AddForce(force, mode);
			Vector2 arm = position - this.position;
			AddTorque(arm.x * force.y - arm.y * force.x, mode);
		}

		public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
		{
			if (bodyType != RigidbodyType2D.Dynamic)
				return;
			if (mode == ForceMode2D.Impulse)
				angular += torque * Mathf.Rad2Deg;
			else
				this.torque += torque;
		}

		public void MovePosition(Vector2 position)
		{
			moveQueued = true;
			moveTarget = position;
		}

		Vector3 ISimBody.SimVelocity
		{
			get { return linear; }
			set { linear = value; }
		}

		bool ISimBody.SimDynamic => bodyType == RigidbodyType2D.Dynamic;
		bool ISimBody.SimLive => simulated && gameObject.Live;
		float ISimBody.SimMass => mass;

		void ISimBody.SimMove(Vector3 delta)
		{
			if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) delta.x = 0f;
			if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) delta.y = 0f;
			position += (Vector2)delta;
		}

		void ISimBody.SimIntegrate(float dt)
		{
			if (bodyType == RigidbodyType2D.Static)
				return;
			if (moveQueued)
			{
				moveQueued = false;
				position = moveTarget;
				return;
			}
			if (bodyType == RigidbodyType2D.Dynamic)
			{
				linear += (Physics2D.gravity * gravityScale + force / mass) * dt;
				linear *= 1f / (1f + drag * dt);
				// Torque likewise ignores inertia here, while Unity divides it by the body's
				// rotational inertia.
				angular += torque * Mathf.Rad2Deg * dt;
				angular *= 1f / (1f + angularDrag * dt);
				force = Vector2.zero;
				torque = 0f;
			}
			if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) linear.x = 0f;
			if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) linear.y = 0f;
			if (freezeRotation) angular = 0f;
			if (linear != Vector2.zero)
				position += linear * dt;
			if (angular != 0f)
				rotation += angular * dt;
		}
	}

	public enum RigidbodyType2D
	{
		Dynamic,
		Kinematic,
		Static
	}

	[System.Flags]
	public enum RigidbodyConstraints2D
	{
		None = 0,
		FreezePositionX = 1,
		FreezePositionY = 2,
		FreezePosition = 3,
		FreezeRotation = 4,
		FreezeAll = 7
	}
}
