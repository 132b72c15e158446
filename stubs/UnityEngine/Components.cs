// Stand-in for the Unity engine's built-in components and assets (written for this game, not
// Unity's code): camera, 2D physics, sound by game time, and blank placeholders for sprites,
// textures, materials, meshes and particle systems that hold the fields the game sets. Also the
// plain sign-in stand-in behind Social.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public const float aspect = 16f / 9f;

		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;

		/// <summary>The first active camera.</summary>
		public static Camera main { get { return Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); } }

		/// <summary>For an orthographic view of a 16:9 screen: (0, 0) is the bottom left, (1, 1) the
		/// top right.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 d = position - transform.position;
			return new Vector3(d.x / (2 * orthographicSize * aspect) + 0.5f, d.y / (2 * orthographicSize) + 0.5f, d.z);
		}

		/// <summary>For an orthographic view of a 1920 by 1080 screen: the world point under that
		/// pixel, position.z in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return transform.position + new Vector3((position.x / 1920 - 0.5f) * 2 * orthographicSize * aspect, (position.y / 1080 - 0.5f) * 2 * orthographicSize, position.z);
		}
	}

	public class Texture : Object { }
	public class Sprite : Object { }
	public class Material : Object { public Texture mainTexture; }

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material material { get; set; } = new Material();
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public bool flipX;
		public Color color = Color.white;
	}

	public class ParticleSystem : Component { }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public Vector3[] normals = new Vector3[0];

		/// <summary>Each vertex normal is the normalised sum of the normals of its triangles.</summary>
		public void RecalculateNormals()
		{
			normals = new Vector3[vertices.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				Vector3 n = Vector3.Cross(vertices[triangles[i + 1]] - vertices[triangles[i]], vertices[triangles[i + 2]] - vertices[triangles[i]]);
				for (int k = 0; k < 3; k++)
				{
					normals[triangles[i + k]] += n;
				}
			}
			for (int i = 0; i < normals.Length; i++)
			{
				float m = normals[i].magnitude;
				normals[i] = m > 0 ? normals[i] / m : normals[i];
			}
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
	}

	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	/// <summary>Plays a clip for its length of game time.</summary>
	public class AudioSource : Behaviour
	{
		double playingUntil = -1;

		public AudioClip clip;
		public bool isPlaying { get { return clip != null && Time.now < playingUntil; } }

		public void Play() { playingUntil = clip == null ? -1 : Time.now + clip.length; }
	}

	public class Collider2D : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger;
		public Vector2 offset;

		internal virtual Vector2 Extents { get { return Vector2.zero; } }

		internal Vector2 Center
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y);
			}
		}

		internal bool Overlaps(Collider2D other)
		{
			Vector2 d = Center - other.Center, e = Extents + other.Extents;
			return Math.Abs(d.x) < e.x && Math.Abs(d.y) < e.y;
		}

		internal bool Contains(Vector2 point)
		{
			Vector2 d = point - Center, e = Extents;
			return Math.Abs(d.x) <= e.x && Math.Abs(d.y) <= e.y;
		}

		/// <summary>Distance along the ray to the box, or a negative number when it misses.</summary>
		internal float Hit(Vector2 origin, Vector2 direction)
		{
			if (Contains(origin))
			{
				return 0;
			}
			Vector2 min = Center - Extents, max = Center + Extents;
			float near = 0, far = float.PositiveInfinity;
			float[] o = { origin.x, origin.y }, d = { direction.x, direction.y }, lo = { min.x, min.y }, hi = { max.x, max.y };
			for (int i = 0; i < 2; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < lo[i] || o[i] > hi[i])
					{
						return -1;
					}
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return near <= far ? near : -1;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);

		internal override Vector2 Extents
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2);
			}
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public float distance { get; internal set; }

		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public struct RaycastHit { }

	public static class Physics2D
	{
		/// <summary>The first collider the ray meets, or the one it starts inside.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			RaycastHit2D best = new RaycastHit2D();
			foreach (Collider2D c in Engine.Colliders())
			{
				float d = c.Hit(origin, direction.normalized);
				if (d >= 0 && (best.collider == null || d < best.distance))
				{
					best = new RaycastHit2D { collider = c, distance = d };
				}
			}
			return best;
		}
	}

	/// <summary>Plain sign-in stand-in: the local user signs in, unless a test sets refuses.</summary>
	public static class Social
	{
		public static LocalUser localUser { get; } = new LocalUser();
	}

	public class LocalUser
	{
		public bool refuses;

		public void Authenticate(Action<bool> callback) { callback(!refuses); }
	}
}
