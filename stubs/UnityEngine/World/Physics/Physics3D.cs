// Stand-in for UnityEngine.Physics and its 3D bodies and colliders: the same plain world as 2D, in three axes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static partial class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = -1;

		internal static readonly SimWorld World = new SimWorld(false, (self, other, c, hasContact) => new Collision((Collider)self, (Collider)other, c, hasContact));

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
		public static bool queriesHitTriggers { get; set; } = true;

		static RaycastHit[] Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, QueryTriggerInteraction triggers)
		{
			Vector3 dir = direction.normalized;
			bool hitTriggers = triggers == QueryTriggerInteraction.Collide || triggers == QueryTriggerInteraction.UseGlobal && queriesHitTriggers;
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in World.Live.Cast<Collider>())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || c.isTrigger && !hitTriggers)
					continue;
				SimShape s = c.Shape;
				if (s.circle)
					s.radius += radius;
				else
					s.box.Expand(radius * 2f);
				if (!SimWorld.Ray(s, origin, dir, out float d, out Vector3 normal) || d > maxDistance)
					continue;
				hits.Add(new RaycastHit(c, origin + dir * d - normal * radius, normal, d));
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			hitInfo = Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction).FirstOrDefault();
			return hitInfo.collider != null;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			hitInfo = Cast(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction).FirstOrDefault();
			return hitInfo.collider != null;
		}
	}

	public enum QueryTriggerInteraction
	{
		UseGlobal,
		Ignore,
		Collide
	}

	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	public partial struct RaycastHit
	{
		Collider hitCollider;

		internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
		{
			hitCollider = collider;
			this.point = point;
			this.normal = normal;
			this.distance = distance;
		}

		public Collider collider => hitCollider;
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Transform transform => hitCollider != null ? hitCollider.transform : null;
		public Rigidbody rigidbody => hitCollider != null ? hitCollider.attachedRigidbody : null;
	}

	public partial struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Collider thisCollider { get; internal set; }
		public Collider otherCollider { get; internal set; }
		public float separation { get; internal set; }
	}

	public partial class Collision
	{
		readonly ContactPoint[] contactPoints;

		internal Collision(Collider self, Collider other, SimContact c, bool hasContact)
		{
			collider = other;
			relativeVelocity = c.relativeVelocity;
			contactPoints = hasContact ? new[] { new ContactPoint { point = c.point, normal = c.normal, thisCollider = self, otherCollider = other } } : new ContactPoint[0];
		}

		public Collider collider { get; }
		public Rigidbody rigidbody => collider.attachedRigidbody;
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
		public Vector3 relativeVelocity { get; }
		/// <summary>
		/// Returns the relative velocity rather than an impulse, whereas Unity gives the total
		/// impulse applied to resolve the contact.
		/// </summary>
		public Vector3 impulse => relativeVelocity;
		public ContactPoint[] contacts => (ContactPoint[])contactPoints.Clone();
		public int contactCount => contactPoints.Length;
		public ContactPoint GetContact(int index) => contactPoints[index];
	}

	public partial class Collider : Component, ISimCollider
	{
		bool enabledFlag = true;

		public Collider()
		{
			Physics.World.Add(this);
		}

		public bool enabled
		{
			get { return enabledFlag; }
			set { enabledFlag = value; }
		}

		public bool isTrigger { get; set; }
		public Bounds bounds => Shape.Bounds;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
					if (rb != null)
						return rb;
				}
				return null;
			}
		}

		internal virtual SimShape Shape => new SimShape { box = new Bounds(transform.position, Vector3.zero) };

		bool ISimCollider.SimLive
		{
			get
			{
				return enabledFlag && gameObject.Live;
			}
		}

		SimShape ISimCollider.SimShape => Shape;
		ISimBody ISimCollider.SimBody => attachedRigidbody;
		/// <summary>
		/// Always 0, so 3D bodies never bounce in this stub, whereas Unity takes bounciness from
		/// the collider's physic material.
		/// </summary>
		float ISimCollider.SimBounciness => 0f;
	}

	public partial class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		/// <summary>
		/// A rotated box becomes the axis-aligned box around its eight world corners, which is
		/// larger than the oriented box Unity collides with.
		/// </summary>
		internal override SimShape Shape
		{
			get
			{
				Vector3 h = size * 0.5f;
				Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z)));
				return new SimShape { box = b };
			}
		}
	}

	public partial class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override SimShape Shape
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new SimShape { circle = true, center = transform.TransformPoint(center), radius = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)) };
			}
		}
	}

	public partial class Rigidbody : Component, ISimBody
	{
		Vector3 force;
		bool moveQueued;
		Vector3 moveTarget;

		public Rigidbody()
		{
			Physics.World.Add(this);
		}

		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		/// <summary>
		/// SimIntegrate never applies this value, so angularVelocity does not decay in this stub,
		/// whereas Unity slows rotation by angular drag each step.
		/// </summary>
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool freezeRotation { get; set; }
		public RigidbodyConstraints constraints { get; set; }

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic)
				return;
			switch (mode)
			{
				case ForceMode.Impulse: velocity += force / mass; break;
				case ForceMode.VelocityChange: velocity += force; break;
				case ForceMode.Acceleration: this.force += force * mass; break;
				default: this.force += force; break;
			}
		}

		/// <summary>
		/// The position is ignored and only linear velocity changes, whereas Unity also applies the
		/// torque from a force that acts away from the centre of mass.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
		}

		public void MovePosition(Vector3 position)
		{
			moveQueued = true;
			moveTarget = position;
		}

		Vector3 ISimBody.SimVelocity
		{
			get { return velocity; }
			set { velocity = value; }
		}

		bool ISimBody.SimDynamic => !isKinematic;
		bool ISimBody.SimLive => gameObject.Live;
		float ISimBody.SimMass => mass;

		Vector3 Constrain(Vector3 v)
		{
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
			return v;
		}

		void ISimBody.SimMove(Vector3 delta)
		{
			position += Constrain(delta);
		}

		void ISimBody.SimIntegrate(float dt)
		{
			if (moveQueued)
			{
				moveQueued = false;
				position = moveTarget;
				return;
			}
			if (!isKinematic)
			{
				velocity += ((useGravity ? Physics.gravity : Vector3.zero) + force / mass) * dt;
				velocity *= 1f / (1f + drag * dt);
				force = Vector3.zero;
			}
			velocity = Constrain(velocity);
			if (velocity != Vector3.zero)
				position += velocity * dt;
			// Setting any one rotation-freeze bit stops rotation on all axes in this stub, whereas
			// Unity freezes only the axes that are flagged.
			if (angularVelocity != Vector3.zero && !freezeRotation && (constraints & RigidbodyConstraints.FreezeRotation) == 0)
				rotation = Quaternion.Euler(angularVelocity * Mathf.Rad2Deg * dt) * rotation;
		}
	}

	[System.Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}
}
