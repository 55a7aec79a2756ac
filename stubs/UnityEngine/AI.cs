// A stand-in for the Unity engine (not the engine): UnityEngine.AI. There is no navigation mesh: an
// agent walks straight along its path's corners at its speed, and NavMesh.CalculatePath gives the
// straight path.
using System.Collections.Generic;

namespace UnityEngine.AI
{
	public sealed class NavMeshPath
	{
		public Vector3[] corners { get; internal set; } = new Vector3[0];
	}

	public static class NavMesh
	{
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			path.corners = new[] { sourcePosition, targetPosition };
			return true;
		}
	}

	public class NavMeshAgent : Behaviour
	{
		readonly List<Vector3> corners = new List<Vector3>();
		bool stopped;

		public float speed { get; set; } = 3.5f;

		/// <summary>The agent's motion; a velocity set while it has no path to follow moves it once.</summary>
		public Vector3 velocity { get; set; }

		public bool SetDestination(Vector3 target)
		{
			corners.Clear();
			corners.Add(target);
			return true;
		}

		public bool SetPath(NavMeshPath path)
		{
			corners.Clear();
			corners.AddRange(path.corners);
			if (corners.Count > 1) corners.RemoveAt(0);
			return corners.Count > 0;
		}

		public void ResetPath() { corners.Clear(); }

		public void Stop() { stopped = true; }

		public void Resume() { stopped = false; }

		public void Move(Vector3 offset) { transform.position += offset; }

		void Update()
		{
			if (stopped || corners.Count == 0)
			{
				transform.position += velocity * Time.deltaTime;
				velocity = Vector3.zero;
				return;
			}
			Vector3 to = corners[0] - transform.position;
			float step = speed * Time.deltaTime;
			if (to.magnitude <= step)
			{
				transform.position = corners[0];
				corners.RemoveAt(0);
				if (corners.Count == 0) velocity = Vector3.zero;
				return;
			}
			velocity = to.normalized * speed;
			transform.position += velocity * Time.deltaTime;
			Vector3 flat = new Vector3(velocity.x, 0, velocity.z);
			if (flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(flat);
		}
	}
}
