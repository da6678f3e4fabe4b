/*
 * Defines simple shapes for collision checks. Cone3 and Sphere3 are plain data holders. Cylinder
 * tests overlap against an upright body by height span and horizontal distance, and Capsule tests
 * a swept segment against a Sphere3. Reset on Sphere3 and Capsule overwrites fields in place and
 * returns the same object, so one instance can be reused without allocating another.
 */
using UnityEngine;

/// <summary>
/// 円錐
/// </summary>
public class Cone3
{
	public Vector3 Vertex;
	public Vector3 Axis;
	public float Angle;
	public float Height;

	public Cone3(Vector3 vertex, Vector3 axis, float angle, float height)
	{
		Vertex = vertex;
		Axis = axis;
		Height = height;
		Angle = angle;
	}
}

/// <summary>
/// 球
/// </summary>
public class Sphere3
{
	public Vector3 Center;
	public float Radius;

	public Sphere3(Vector3 center, float radius)
	{
		Center = center;
		Radius = radius;
	}

	public Sphere3 Reset(Vector3 center, float radius)
	{
		Center = center;
		Radius = radius;
		return this;
	}
}

/// <summary>
/// 円柱
/// </summary>
public struct Cylinder
{
	public Vector3 Center;
	public float Radius;
	public float HalfHeight;
	public int PartsID;

	public Cylinder(Vector3 center, float radius, float height, int partsID)
	{
		Center = center;
		Radius = radius;
		// Stores half the given height, so the vertical tests compare against Center.y plus or
		// minus HalfHeight.
		HalfHeight = height / 2f;
		PartsID = partsID;
	}

	public bool isHit(Vector3 pos, float colisionRadius, float height)
	{
		// Rejects when the other body's vertical span, centred on pos.y, lies wholly above or
		// below the cylinder; spans that exactly touch still pass.
		if (pos.y + height / 2f < Center.y - HalfHeight || pos.y - height / 2f > Center.y + HalfHeight)
		{
			return false;
		}
		Vector3 diff = Center - pos;
		// Dropping y turns the rest into a circle test in the XZ plane, e.g. Radius 1,
		// colisionRadius 0.5 and horizontal distance 1.5 gives 0, which counts as a hit.
		diff.y = 0f;
		return Radius + colisionRadius - diff.magnitude >= 0f;
	}

	public bool isHit(float adjust, Vector3 pos, float colisionRadius, float height)
	{
		if (pos.y + height / 2f < Center.y - HalfHeight || pos.y - height / 2f > Center.y + HalfHeight)
		{
			return false;
		}
		Vector3 diff = Center - pos;
		diff.y = 0f;
		// adjust scales only the cylinder's own radius, e.g. adjust 0.5 with Radius 2 tests with
		// an effective radius of 1.
		return Radius * adjust + colisionRadius - diff.magnitude >= 0f;
	}
}

/// <summary>
/// カプセル
/// </summary>
[System.Serializable]
public class Capsule
{
	[SerializeField]
	private Vector3 position;
	[SerializeField]
	private Vector3 direction;
	[SerializeField]
	private float radius;

	public Capsule(Vector3 position, Vector3 direction, float radius)
	{
		this.position = position;
		this.direction = direction;
		this.radius = radius;
	}

	public Vector3 Position
	{
		get { return position; }
	}

	public Vector3 Direction
	{
		get { return direction; }
	}

	public float Radius
	{
		get { return radius; }
	}

	public Capsule Reset(Vector3 position, Vector3 direction, float radius)
	{
		this.position = position;
		this.direction = direction;
		this.radius = radius;
		return this;
	}

	public Vector3 EndPosition
	{
		// The segment runs from position to position + direction, so the length of direction is
		// the segment length.
		get { return position + direction; }
	}

	public bool Hit(Sphere3 sphere)
	{
		Vector3 toStart = Position - sphere.Center;
		Vector3 toEnd = EndPosition - sphere.Center;
		float hitRadius = sphere.Radius + Radius;
		// A zero-length direction makes the capsule a sphere at Position.
		if (Direction.sqrMagnitude <= 0f)
		{
			return toStart.sqrMagnitude <= hitRadius * hitRadius;
		}
		// The signs of the dot products tell which side of the start and end planes the centre
		// lies on. Both not positive means the centre is before the start, so Position is nearest;
		// both positive means it is past the end, so EndPosition is nearest.
		bool beyondStart = Vector3.Dot(sphere.Center - Position, Direction) > 0f;
		bool beyondEnd = Vector3.Dot(sphere.Center - EndPosition, Direction) > 0f;
		if (!beyondStart && !beyondEnd)
		{
			return toStart.sqrMagnitude <= hitRadius * hitRadius;
		}
		if (beyondStart && beyondEnd)
		{
			return toEnd.sqrMagnitude <= hitRadius * hitRadius;
		}
		// Between the planes, the centre is projected onto the segment, e.g. Position at the
		// origin, Direction (4,0,0) and centre (1,2,0) give a factor of 4/16 = 0.25, nearest point
		// (1,0,0) and distance 2.
		Vector3 nearest = Position + Vector3.Dot(Direction, sphere.Center - Position) / Vector3.Dot(Direction, Direction) * Direction;
		return (nearest - sphere.Center).sqrMagnitude <= hitRadius * hitRadius;
	}
}
