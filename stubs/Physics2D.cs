// Stand-in for Unity's 2D physics (UnityEngine.Physics2D and its colliders and bodies), written for
// this project: box and circle colliders in world space, named layers, IgnoreLayerCollision, ray,
// line and circle queries by geometry, bodies moved by velocity, gravity and impulses each fixed
// step that rest on the non-trigger colliders they fall onto, and OnTriggerEnter2D.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class LayerMask
	{
		static readonly string[] names = {
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Ground", "Ground_Tran", "Ground_Level2", "TranOnly",
			"Faction0Soldiers", "Faction1Soldiers", "Faction0Soldiers_Tran", "Faction1Soldiers_Tran",
			"Faction0Soldiers_Level2", "Faction1Soldiers_Level2", "Faction0Snowballs", "Faction1Snowballs",
			"Faction0Snowballs_Tran", "Faction1Snowballs_Tran", "Faction0Snowballs_Level2", "Faction1Snowballs_Level2",
			"Faction0Barriers", "Faction1Barriers", "BlockFaction0ButNotSnowballs", "BlockFaction1ButNotSnowballs" };

		public static int NameToLayer(string layerName)
		{
			return layerName == "" ? -1 : Array.IndexOf(names, layerName);
		}
	}

	public enum ForceMode2D { Force, Impulse }

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }

		/// <summary>
		/// Only position and lossyScale set the centre and the bounds here, so rotation is ignored,
		/// whereas Unity's colliders turn with their transform.
		/// </summary>
		internal Vector2 center
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector3 p = transform.position;
				return new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
			}
		}

		// The collider's bounds in the world, as minimum and maximum corners.
		internal virtual void Bounds(out Vector2 min, out Vector2 max) { min = max = center; }
		internal virtual bool Contains(Vector2 p) { return false; }
		internal virtual bool OverlapsCircle(Vector2 c, float r)
		{
			Bounds(out Vector2 min, out Vector2 max);
			float dx = Math.Max(min.x - c.x, Math.Max(0, c.x - max.x));
			float dy = Math.Max(min.y - c.y, Math.Max(0, c.y - max.y));
			return dx * dx + dy * dy <= r * r;
		}

		// The first distance along the ray at which it enters the collider, or -1.
		internal virtual float Cast(Vector2 origin, Vector2 dir, float distance)
		{
			Bounds(out Vector2 min, out Vector2 max);
			float t0 = 0, t1 = distance;
			if(!Slab(origin.x, dir.x, min.x, max.x, ref t0, ref t1) || !Slab(origin.y, dir.y, min.y, max.y, ref t0, ref t1)) return -1;
			return t0;
		}

		static bool Slab(float o, float d, float min, float max, ref float t0, ref float t1)
		{
			if(Math.Abs(d) < 1e-7f) return o >= min && o <= max;
			float a = (min - o) / d, b = (max - o) / d;
			if(a > b) { float t = a; a = b; b = t; }
			t0 = Math.Max(t0, a);
			t1 = Math.Min(t1, b);
			return t0 <= t1;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1, 1);

		internal override void Bounds(out Vector2 min, out Vector2 max)
		{
			Vector3 s = transform.lossyScale;
			float hx = Math.Abs(size.x * s.x) / 2, hy = Math.Abs(size.y * s.y) / 2;
			Vector2 c = center;
			min = new Vector2(c.x - hx, c.y - hy);
			max = new Vector2(c.x + hx, c.y + hy);
		}

		internal override bool Contains(Vector2 p)
		{
			Bounds(out Vector2 min, out Vector2 max);
			return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;

		internal float worldRadius
		{
			get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
		}

		internal override void Bounds(out Vector2 min, out Vector2 max)
		{
			float r = worldRadius;
			Vector2 c = center;
			min = new Vector2(c.x - r, c.y - r);
			max = new Vector2(c.x + r, c.y + r);
		}

		internal override bool Contains(Vector2 p) { return (p - center).magnitude <= worldRadius; }
		internal override bool OverlapsCircle(Vector2 c, float r) { return (c - center).magnitude <= r + worldRadius; }

		internal override float Cast(Vector2 origin, Vector2 dir, float distance)
		{
			Vector2 m = origin - center;
			float r = worldRadius;
			float b = m.x * dir.x + m.y * dir.y;
			float c = m.x * m.x + m.y * m.y - r * r;
			if(c <= 0) return 0;
			float disc = b * b - c;
			if(b > 0 || disc < 0) return -1;
			float t = -b - (float)Math.Sqrt(disc);
			return t <= distance ? t : -1;
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public float gravityScale { get; set; } = 1f;
		public bool isKinematic { get; set; }
		public float mass { get; set; } = 1f;

		public void AddForce(Vector2 force, ForceMode2D mode)
		{
			float m = mass > 0 ? mass : 1f;
			float dt = mode == ForceMode2D.Impulse ? 1f : Time.deltaTime;
			velocity = new Vector2(velocity.x + force.x / m * dt, velocity.y + force.y / m * dt);
		}
	}

	/// <summary>
	/// Only point and transform are public here; Unity's RaycastHit2D also exposes collider,
	/// distance, normal and fraction.
	/// </summary>
	public struct RaycastHit2D
	{
		public Vector2 point { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		internal Collider2D collider;
		internal float distance;
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		static readonly HashSet<int> ignored = new HashSet<int>();
		static HashSet<long> touching = new HashSet<long>();

		internal static void Reset()
		{
			ignored.Clear();
			touching.Clear();
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			int key = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
			if(ignore) ignored.Add(key); else ignored.Remove(key);
		}

		static bool Collide(int a, int b) { return !ignored.Contains(Math.Min(a, b) * 32 + Math.Max(a, b)); }

		static List<Collider2D> Colliders(int mask, bool triggers)
		{
			List<Collider2D> list = new List<Collider2D>();
			foreach(GameObject go in EngineHost.sceneObjects)
			{
				if((mask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
				foreach(Component c in go.components)
					if(c is Collider2D col && col.enabled && (triggers || !col.isTrigger)) list.Add(col);
			}
			return list;
		}

		internal static List<Collider2D> At(Vector2 point, int mask, bool triggers)
		{
			List<Collider2D> list = new List<Collider2D>();
			foreach(Collider2D c in Colliders(mask, triggers))
				if(c.Contains(point)) list.Add(c);
			return list;
		}

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
		{
			foreach(Collider2D c in Colliders(layerMask, true))
				if(c.OverlapsCircle(point, radius)) return c;
			return null;
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			return Raycast(origin, direction, float.PositiveInfinity, ~(1 << LayerMask.NameToLayer("Ignore Raycast")));
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D[] hits = Cast(origin, direction, distance, layerMask);
			return hits.Length > 0 ? hits[0] : new RaycastHit2D();
		}

		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
		{
			return Cast(origin, direction, distance, ~(1 << LayerMask.NameToLayer("Ignore Raycast")));
		}

		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
		{
			Vector2 d = end - start;
			return Raycast(start, d, d.magnitude, layerMask);
		}

		// A zero direction asks which colliders hold the origin.
		static RaycastHit2D[] Cast(Vector2 origin, Vector2 direction, float distance, int mask)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			float len = direction.magnitude;
			Vector2 dir = len > 0 ? direction * (1f / len) : Vector2.zero;
			foreach(Collider2D c in Colliders(mask, true))
			{
				float t = len > 0 ? c.Cast(origin, dir, distance) : (c.Contains(origin) ? 0 : -1);
				if(t < 0) continue;
				RaycastHit2D hit = new RaycastHit2D();
				hit.collider = c;
				hit.distance = t;
				hit.point = new Vector2(origin.x + dir.x * t, origin.y + dir.y * t);
				hits.Add(hit);
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		// One fixed step: bodies move, land on what they fall onto, and triggers that begin to touch are told.
		// The colliders' bounds are taken once, and again for what moves.
		internal static void Step(float dt)
		{
			List<Collider2D> all = Colliders(~0, true);
			Transform[] roots = new Transform[all.Count];
			Vector2[] mins = new Vector2[all.Count], maxs = new Vector2[all.Count];
			for(int k = 0; k < all.Count; k++) roots[k] = all[k].transform.root;
			TakeBounds(all, mins, maxs, null, roots);
			foreach(GameObject go in EngineHost.sceneObjects.ToArray())
			{
				if(!go.activeInHierarchy) continue;
				Rigidbody2D body = go.GetComponent<Rigidbody2D>();
				if(body == null || body.isKinematic) continue;
				Vector2 v = body.velocity;
				// Gravity is read from Physics.gravity here, while Unity's 2D bodies fall by
				// Physics2D.gravity.
				v.y += Physics.gravity.y * body.gravityScale * dt;
				float feet = Feet(go);
				Vector3 p = go.transform.position;
				// The body moves by its velocity with no sideways collision. In Unity, solid
				// colliders stop a body from any side; here only a landing from above does.
				go.transform.position = new Vector3(p.x + v.x * dt, p.y + v.y * dt, p.z);
				if(v.y <= 0 && Land(go, feet, all, roots, mins, maxs)) v.y = 0;
				body.velocity = v;
				TakeBounds(all, mins, maxs, go.transform.root, roots);
			}
			HashSet<long> now = new HashSet<long>();
			for(int i = 0; i < all.Count; i++)
			{
				for(int j = i + 1; j < all.Count; j++)
				{
					if(mins[i].x > maxs[j].x || mins[j].x > maxs[i].x || mins[i].y > maxs[j].y || mins[j].y > maxs[i].y) continue;
					Collider2D a = all[i], b = all[j];
					if(!(a.isTrigger || b.isTrigger) || roots[i] == roots[j] || !Collide(a.gameObject.layer, b.gameObject.layer)) continue;
					if(roots[i].GetComponent<Rigidbody2D>() == null && roots[j].GetComponent<Rigidbody2D>() == null) continue;
					long key = ((long)a.GetHashCode() << 32) ^ (uint)b.GetHashCode();
					now.Add(key);
					if(touching.Contains(key)) continue;
					// Only OnTriggerEnter2D is sent. Unity also sends OnTriggerStay2D and
					// OnTriggerExit2D, and the OnCollision messages for solid contacts, none of
					// which happen here.
					EngineHost.SendAll(a.gameObject, "OnTriggerEnter2D", b);
					EngineHost.SendAll(b.gameObject, "OnTriggerEnter2D", a);
					// the scripts told may have moved things
					for(int k = 0; k < all.Count; k++) roots[k] = all[k].transform.root;
					TakeBounds(all, mins, maxs, null, roots);
				}
			}
			touching = now;
		}

		// The bounds of all the colliders, or of those under one root.
		static void TakeBounds(List<Collider2D> all, Vector2[] mins, Vector2[] maxs, Transform root, Transform[] roots)
		{
			for(int k = 0; k < all.Count; k++)
				if(root == null || roots[k] == root) all[k].Bounds(out mins[k], out maxs[k]);
		}

		// The lowest point of the body's solid colliders.
		static float Feet(GameObject go)
		{
			float feet = float.PositiveInfinity;
			foreach(Collider2D own in go.GetComponentsInChildren<Collider2D>())
			{
				if(own.isTrigger || !own.enabled) continue;
				own.Bounds(out Vector2 min, out Vector2 max);
				feet = Math.Min(feet, min.y);
			}
			return feet;
		}

		// A walking body goes up steps this high, as up a slope.
		const float StepHeight = 0.15f;

		// A body whose feet went down through the top of a solid collider under it rests on that top.
		static bool Land(GameObject go, float feetBefore, List<Collider2D> all, Transform[] roots, Vector2[] mins, Vector2[] maxs)
		{
			float top = float.NegativeInfinity;
			foreach(Collider2D own in go.GetComponentsInChildren<Collider2D>())
			{
				if(own.isTrigger || !own.enabled) continue;
				own.Bounds(out Vector2 min, out Vector2 max);
				float mid = (min.x + max.x) / 2;
				for(int k = 0; k < all.Count; k++)
				{
					Collider2D other = all[k];
					if(other.isTrigger || roots[k] == go.transform || !Collide(own.gameObject.layer, other.gameObject.layer)) continue;
					Vector2 omin = mins[k], omax = maxs[k];
					if(mid < omin.x || mid > omax.x) continue;
					// Lifting a body up by StepHeight has no counterpart in Unity's 2D physics,
					// which does not lift a body onto a ledge.
					if(omax.y <= feetBefore + StepHeight && omax.y > min.y) top = Math.Max(top, omax.y);
				}
			}
			if(float.IsNegativeInfinity(top)) return false;
			Vector3 p = go.transform.position;
			go.transform.position = new Vector3(p.x, p.y + top - Feet(go), p.z);
			return true;
		}
	}
}
