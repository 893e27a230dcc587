/*
 * Moves an enemy toward the waypoints of a WaypointsManager at movementSpeed, with the caller
 * passing its position, transform and mesh each frame. When it arrives at one, it advances
 * currentWaypoint and reads that waypoint's flags, which may change speed, turn orientation on or
 * off, raise the shoot event or start a pause. SetMovementValues must run before movement starts.
 * ResetValues restores speed and flags so the component can be reused. At the end of the path the
 * enemy either loops or raises EvntPathCompleted once and then stops.
 */
using UnityEngine;

/// <summary>
/// Moves its enemy along the assigned WaypointsManager path, one UpdateMovements call a frame,
/// and applies the Waypoint flags (fire, speed, orientation, pause) on each waypoint reached.
/// </summary>
public class Movements : MonoBehaviour
{
	public float initialSpeed = 5.0f;
	public float rotationSpeed = 4.0f;
	public bool destroyAtEndPath = true;

	public System.Action EvntShootProcess;
	public System.Action<bool> EvntPathCompleted;
	public System.Action EvntChangeAnimationIdle;
	public System.Action EvntChangeAnimationWalk;

	[HideInInspector]
	public WaypointsManager assignedPathWP;
	// Index of the last waypoint reached.
	[HideInInspector]
	public int currentWaypoint;
	[HideInInspector]
	public int wayPointCount;
	[HideInInspector]
	public float movementSpeed;
	[HideInInspector]
	public Vector3 movementDirection;

	Quaternion meshRotation = Quaternion.identity;
	Transform meshTr;
	bool pathCompleted, pausedOnWaypoint, orientToPath;
	float pausedTimeLeft;

	void Awake()
	{
		movementSpeed = initialSpeed;
	}

	public void SetMovementValues(WaypointsManager newPath, Quaternion meshLocalRot)
	{
		assignedPathWP = newPath;
		wayPointCount = newPath.ReturnPathLength();
		meshRotation = meshLocalRot;
	}

	public void ResetValues()
	{
		currentWaypoint = 0;
		movementSpeed = initialSpeed;
		pathCompleted = false;
		pausedOnWaypoint = false;
		orientToPath = false;
		if(meshTr != null)
		{
			meshTr.localRotation = meshRotation;
		}
	}

	public void UpdateMovements(Vector3 pos, Transform tr, Transform renderMesh)
	{
		// The mesh is remembered on every call so that ResetValues can restore its rotation;
		// before the first update, ResetValues leaves the mesh alone.
		meshTr = renderMesh;
		if(assignedPathWP == null || pathCompleted)
			return;

		// The pause counts down here, and on the frame it runs out movement resumes in that same
		// call.
		if(pausedOnWaypoint)
		{
			pausedTimeLeft -= Time.deltaTime;
			if(pausedTimeLeft > 0)
				return;
			pausedOnWaypoint = false;
			if(EvntChangeAnimationWalk != null)
				EvntChangeAnimationWalk();
		}

		Vector3 target = assignedPathWP.GetNextWaypointByID(currentWaypoint).position;
		movementDirection = target - pos;
		float step = movementSpeed * Time.deltaTime;

		// LookRotation needs a non-zero vector. Slerp with rotationSpeed * deltaTime turns only
		// part of the way each frame.
		if(orientToPath && movementDirection.sqrMagnitude > 0)
		{
			tr.rotation = Quaternion.Slerp(tr.rotation, Quaternion.LookRotation(movementDirection), rotationSpeed * Time.deltaTime);
		}

		// Squared lengths are compared to avoid a square root. When the target is within one step,
		// the enemy snaps onto it instead of overshooting it.
		if(movementDirection.sqrMagnitude > step * step)
		{
			tr.position = pos + movementDirection.normalized * step;
			return;
		}

		tr.position = target;
		currentWaypoint++;
		WaypointReached();
	}

	void WaypointReached()
	{
		// With wayPointCount 5, the path ends when currentWaypoint reaches 4 after the increment.
		if(currentWaypoint >= wayPointCount - 1)
		{
			// An enemy that stays at the end of its path (a boss) flies it again from waypoint 1.
			if(!destroyAtEndPath)
			{
				currentWaypoint = 0;
				return;
			}
			pathCompleted = true;
			if(EvntPathCompleted != null)
				EvntPathCompleted(destroyAtEndPath);
			return;
		}

		// Speed changes add up from waypoint to waypoint, for example 5 plus a new speed of 2
		// gives 7. Only ResetValues brings it back to initialSpeed.
		if(assignedPathWP.ReturnChangeSpeedToFast(currentWaypoint))
			movementSpeed += assignedPathWP.ReturnGetNewSpeed(currentWaypoint);
		if(assignedPathWP.ReturnChangeSpeedToSlow(currentWaypoint))
			movementSpeed -= assignedPathWP.ReturnGetNewSpeed(currentWaypoint);

		orientToPath = assignedPathWP.ReturnOrientToPath(currentWaypoint);

		if(assignedPathWP.ReturnCanFire(currentWaypoint) && EvntShootProcess != null)
			EvntShootProcess();

		if(assignedPathWP.ReturnPausedWP(currentWaypoint))
		{
			pausedOnWaypoint = true;
			pausedTimeLeft = assignedPathWP.ReturnPausedTime(currentWaypoint);
			if(EvntChangeAnimationIdle != null)
				EvntChangeAnimationIdle();
		}
	}
}
