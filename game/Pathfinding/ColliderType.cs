/*
 * Names three collision shapes: sphere, capsule and ray.
 */
namespace Pathfinding {
	public enum ColliderType {
		Sphere,
		Capsule,
		Ray
	}
}
