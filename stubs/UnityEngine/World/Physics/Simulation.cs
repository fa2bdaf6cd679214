// Stand-in for Unity's physics engines: one plain world for 2D and one for 3D; bodies move by velocity, shapes overlap as boxes and circles.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	internal struct SimShape
	{
		internal bool circle;
		internal Vector3 center;
		internal float radius;
		/// <summary>
		/// A box here is always axis-aligned, so it cannot turn with its transform, unlike Unity's
		/// box colliders, which collide as rotated shapes.
		/// </summary>
		internal Bounds box;

		internal Bounds Bounds => circle ? new Bounds(center, Vector3.one * radius * 2f) : box;
	}

	internal interface ISimCollider
	{
		GameObject gameObject { get; }
		bool isTrigger { get; }
		bool SimLive { get; }
		SimShape SimShape { get; }
		ISimBody SimBody { get; }
		float SimBounciness { get; }
	}

	internal interface ISimBody
	{
		GameObject gameObject { get; }
		Vector3 SimVelocity { get; set; }
		bool SimDynamic { get; }
		bool SimLive { get; }
		float SimMass { get; }
		void SimIntegrate(float dt);
		void SimMove(Vector3 delta);
	}

	internal struct SimContact
	{
		internal bool trigger;
		internal Vector3 normal, point, relativeVelocity;
	}

	internal sealed class SimWorld
	{
		const float Skin = 0.01f;
		readonly bool flat;
		readonly List<ISimCollider> colliders = new List<ISimCollider>();
		readonly List<ISimBody> bodies = new List<ISimBody>();
		Dictionary<(ISimCollider, ISimCollider), SimContact> touching = new Dictionary<(ISimCollider, ISimCollider), SimContact>();
		readonly Func<ISimCollider, ISimCollider, SimContact, bool, object> collisionArg;
		bool hooked;

		internal SimWorld(bool flat, Func<ISimCollider, ISimCollider, SimContact, bool, object> collisionArg)
		{
			this.flat = flat;
			this.collisionArg = collisionArg;
		}

		void Hook()
		{
			if (hooked)
				return;
			hooked = true;
			PlayerLoop.PhysicsStep += () => Step(Time.fixedDeltaTime);
		}

		internal void Add(ISimCollider c)
		{
			Hook();
			colliders.Add(c);
		}

		internal void Add(ISimBody b)
		{
			Hook();
			bodies.Add(b);
		}

		static bool Gone(object o) => ((Object)o).destroyed;

		internal IEnumerable<ISimCollider> Live
		{
			get
			{
				colliders.RemoveAll(Gone);
				return colliders.Where(c => c.SimLive).ToArray();
			}
		}

		internal void Step(float dt)
		{
			bodies.RemoveAll(Gone);
			foreach (ISimBody b in bodies.ToArray())
				if (b.SimLive)
					b.SimIntegrate(dt);
			ISimCollider[] live = Live.ToArray();
			ISimBody[] owner = live.Select(c => c.SimBody).Select(b => b != null && b.SimLive ? b : null).ToArray();
			SimShape[] shapes = new SimShape[live.Length];
			bool[] known = new bool[live.Length];
			Dictionary<(ISimCollider, ISimCollider), SimContact> now = new Dictionary<(ISimCollider, ISimCollider), SimContact>();
			for (int i = 0; i < live.Length; i++)
			{
				if (owner[i] == null)
					continue;
				for (int j = 0; j < live.Length; j++)
				{
					if (j == i || owner[j] == owner[i] || owner[j] != null && j < i)
						continue;
					ISimCollider a = live[i], b = live[j];
					bool trigger = a.isTrigger || b.isTrigger;
					bool dynA = owner[i].SimDynamic, dynB = owner[j] != null && owner[j].SimDynamic;
					if (!trigger && !dynA && !dynB)
						continue;
					if (!known[i]) { shapes[i] = a.SimShape; known[i] = true; }
					if (!known[j]) { shapes[j] = b.SimShape; known[j] = true; }
					// Overlaps are tested only at the end of each step, with none of the
					// continuous detection Unity offers, so a fast body can pass through a thin
					// collider within one step.
					if (!Overlap(shapes[i], shapes[j], trigger ? 0f : Skin, out Vector3 normal, out float depth, out Vector3 point, flat))
						continue;
					Vector3 va = owner[i].SimVelocity, vb = owner[j] != null ? owner[j].SimVelocity : Vector3.zero;
					SimContact contact = new SimContact { trigger = trigger, normal = normal, point = point, relativeVelocity = vb - va };
					if (!trigger)
						Resolve(owner[i], owner[j], dynA, dynB, normal, depth, Mathf.Max(a.SimBounciness, b.SimBounciness));
					now[(a, b)] = contact;
				}
			}
			Dictionary<(ISimCollider, ISimCollider), SimContact> before = touching;
			touching = now;
			foreach (KeyValuePair<(ISimCollider, ISimCollider), SimContact> pair in now)
				Send(pair.Key.Item1, pair.Key.Item2, before.ContainsKey(pair.Key) ? "Stay" : "Enter", pair.Value, true);
			foreach (KeyValuePair<(ISimCollider, ISimCollider), SimContact> pair in before)
				if (!now.ContainsKey(pair.Key))
					Send(pair.Key.Item1, pair.Key.Item2, "Exit", pair.Value, false);
		}

		/// <summary>
		/// Only a normal impulse is applied, so there is no friction here, unlike Unity, which also
		/// resolves tangential friction from the physics materials.
		/// </summary>
		void Resolve(ISimBody a, ISimBody b, bool dynA, bool dynB, Vector3 normal, float depth, float bounce)
		{
			float invA = dynA ? 1f / Mathf.Max(a.SimMass, 0.0001f) : 0f, invB = dynB ? 1f / Mathf.Max(b.SimMass, 0.0001f) : 0f;
			float sum = invA + invB;
			if (sum == 0f)
				return;
			if (depth > 0f)
			{
				if (dynA) a.SimMove(normal * depth * invA / sum);
				if (dynB) b.SimMove(-normal * depth * invB / sum);
			}
			Vector3 va = a.SimVelocity, vb = b != null ? b.SimVelocity : Vector3.zero;
			float vn = Vector3.Dot(va - vb, normal);
			if (vn >= 0f)
				return;
			float j = -(1f + bounce) * vn / sum;
			if (dynA) a.SimVelocity = va + normal * j * invA;
			if (dynB) b.SimVelocity = vb - normal * j * invB;
		}

		void Send(ISimCollider a, ISimCollider b, string phase, SimContact contact, bool hasContact)
		{
			string message = (contact.trigger ? "OnTrigger" : "OnCollision") + phase + (flat ? "2D" : "");
			Deliver(a, b, message, contact, hasContact);
			SimContact mirrored = contact;
			mirrored.normal = -contact.normal;
			mirrored.relativeVelocity = -contact.relativeVelocity;
			Deliver(b, a, message, mirrored, hasContact);
		}

		void Deliver(ISimCollider self, ISimCollider other, string message, SimContact contact, bool hasContact)
		{
			if (Gone(self))
				return;
			object arg = contact.trigger ? other : collisionArg(self, other, contact, hasContact);
			ISimBody body = self.SimBody;
			foreach (GameObject go in body != null && body.gameObject != self.gameObject ? new[] { self.gameObject, body.gameObject } : new[] { self.gameObject })
				foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
					if (!mb.destroyed && go.activeInHierarchy && mb.HasMessage(message))
						mb.CallMessage(message, arg);
		}

		internal static bool Overlap(SimShape a, SimShape b, float margin, out Vector3 normal, out float depth, out Vector3 point, bool flat)
		{
			normal = point = Vector3.zero;
			depth = 0f;
			if (a.circle && b.circle)
			{
				Vector3 d = a.center - b.center;
				float dist = d.magnitude, r = a.radius + b.radius;
				if (dist >= r + margin)
					return false;
				normal = dist > 1e-6f ? d / dist : Vector3.up;
				depth = r - dist;
				point = b.center + normal * b.radius;
				return true;
			}
			if (a.circle)
			{
				Vector3 closest = b.box.ClosestPoint(a.center);
				Vector3 d = a.center - closest;
				float dist = d.magnitude;
				if (dist > 1e-6f)
				{
					if (dist >= a.radius + margin)
						return false;
					normal = d / dist;
					depth = a.radius - dist;
					point = closest;
					return true;
				}
				a = new SimShape { box = a.Bounds };
			}
			else if (b.circle)
			{
				bool hit = Overlap(b, a, margin, out normal, out depth, out point, flat);
				normal = -normal;
				return hit;
			}
			float best = float.MaxValue;
			for (int axis = 0; axis < 3; axis++)
			{
				if (axis == 2 && flat)
					continue;
				float o = Mathf.Min(a.box.max[axis], b.box.max[axis]) - Mathf.Max(a.box.min[axis], b.box.min[axis]);
				if (o <= -margin)
					return false;
				if (o < best)
				{
					best = o;
					normal = Vector3.zero;
					normal[axis] = a.box.center[axis] >= b.box.center[axis] ? 1f : -1f;
				}
			}
			depth = best;
			point = (Vector3.Max(a.box.min, b.box.min) + Vector3.Min(a.box.max, b.box.max)) * 0.5f;
			return true;
		}

		internal static bool Ray(SimShape s, Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
		{
			normal = -dir;
			distance = 0f;
			if (s.circle)
			{
				Vector3 m = origin - s.center;
				float bq = Vector3.Dot(m, dir), c = m.sqrMagnitude - s.radius * s.radius;
				if (c <= 0f)
					return true;
				float disc = bq * bq - c;
				if (bq > 0f || disc < 0f)
					return false;
				distance = -bq - Mathf.Sqrt(disc);
				normal = (origin + dir * distance - s.center).normalized;
				return true;
			}
			float tMin = 0f, tMax = float.MaxValue;
			int hitAxis = -1;
			for (int axis = 0; axis < 3; axis++)
			{
				float lo = s.box.min[axis], hi = s.box.max[axis], o = origin[axis], d = dir[axis];
				if (Mathf.Abs(d) < 1e-8f)
				{
					if (o < lo || o > hi)
						return false;
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				if (t1 > tMin) { tMin = t1; hitAxis = axis; }
				tMax = Mathf.Min(tMax, t2);
				if (tMin > tMax)
					return false;
			}
			distance = tMin;
			if (hitAxis >= 0)
			{
				normal = Vector3.zero;
				normal[hitAxis] = dir[hitAxis] > 0f ? -1f : 1f;
			}
			return true;
		}
	}
}
