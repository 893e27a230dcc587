using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Holds one path as the child transforms in hierarchy order, optionally reversed; waypoint queries
/// clamp or return defaults for indexes past the end.
/// </summary>
public class WaypointsManager : MonoBehaviour 
{
	private List<Transform> waypoints		= new List<Transform>();
	
	public bool invertPath;
	public bool showDebugPath;
	
	public Color lineColor 				= Color.red;
	public int tileID;
	
	void Awake () 
	{
		// fill the lists list of waypooints 
		int counter = 0;
		for (int i=0, max = transform.childCount; i<max; ++i)
		{
			Transform child = transform.GetChild (i);
			
			//remane child
			child.gameObject.name = counter.ToString();
			
			waypoints.Add(child);
			counter++;
		}
		
		// reverse if we need to
		if(invertPath)
		{
			// After reversal, index 0 is the last child and its name is the highest number.
			waypoints.Reverse();
		}
	}
	
	/// <summary>
	/// Deinit
	/// </summary>
	void OnDestroy()
	{
		if(waypoints!=null)
		{
			waypoints.Clear();
			waypoints = null;
		}
	}
	
	/// <summary>
	/// Waypoints path manager debug line draw
	/// </summary>
	[ExecuteInEditMode]
	private void OnDrawGizmos() 
	{	
		if(showDebugPath)
		{
			// draw debug path to have a better ui and design of the desired path.
			for(int i=0; i<waypoints.Count; ++i)
			{
				if(i < (waypoints.Count-1) && i >=0)
				{
					Debug.DrawLine((waypoints[i].transform.position), (waypoints[i+1].transform.position), lineColor);
				}
			}
	    }
	}
	
	/// <summary>
	/// Gets the waypoint by ID.
	/// </summary>
	/// <returns>The waypoint by ID.</returns>
	/// <param name="indexPosition">Index position.</param>
	public Transform GetWaypointByID(int indexPosition)
	{
		// Indexes past the end give the last waypoint; a negative index is not clamped, and an
		// empty path has no waypoint to return.
		if(indexPosition > (waypoints.Count-1))
		{
			return waypoints[waypoints.Count-1];
		}else{
			return waypoints[indexPosition];
		}
	}
	
	/// <summary>
	/// Gets the next waypoint by ID.
	/// </summary>
	/// <returns>The next waypoint by ID.</returns>
	/// <param name="indexPosition">Index position.</param>
	public Transform GetNextWaypointByID(int indexPosition)
	{
		// At or past the last index this returns the last waypoint, so an enemy at the end keeps
		// targeting it.
		if(indexPosition >= (waypoints.Count-1))
		{
			return waypoints[waypoints.Count-1];
		}else{
			return waypoints[indexPosition+1];
		}
	}
	
	/// <summary>
	/// Returns the path length.
	/// </summary>
	/// <returns>The path length.</returns>
	public int ReturnPathLength()
	{
		return(waypoints.Count);
	}
	
	/// <summary>
	/// Reverses the path
	/// </summary>
	public void ReversePath()
	{
		// Reverses again on each call, so two calls restore the order while invertPath stays true.
		invertPath	= true;
		waypoints.Reverse();
	}

	/// <summary>
	/// Returns the can fire, plain bullet waypoitn script data.
	/// </summary>
	/// <returns><c>true</c>, if can fire was returned, <c>false</c> otherwise.</returns>
	/// <param name="indexPosition">Index position.</param>
	public bool ReturnCanFire(int indexPosition)
	{
		// Past the end, or with no Waypoint component, the answer is false; the other queries
		// below follow the same rule with false or 0.
		if(indexPosition >= ReturnPathLength())
			return false;
		
		if(waypoints[indexPosition].GetComponent<Waypoint>()!=null)
		{
			return(waypoints[indexPosition].GetComponent<Waypoint>().canFire);
		}
		        
		return false;
	}

	/// <summary>
	/// Returns the secondary/special bullets waypoint script data .
	/// </summary>
	/// <returns><c>true</c>, if can fire was returned, <c>false</c> otherwise.</returns>
	/// <param name="indexPosition">Index position.</param>
	public bool ReturnSecondaryCanFire(int indexPosition)
	{
		if(indexPosition >= ReturnPathLength())
			return false;
		
		if(waypoints[indexPosition].GetComponent<Waypoint>()!=null)
		{
			return(waypoints[indexPosition].GetComponent<Waypoint>().secondaryFire);
		}
		
		return false;
	}

	
	/// <summary>
	/// Returns the change speed to fast waypoint script data .
	/// </summary>
	/// <returns><c>true</c>, if speed was changed, <c>false</c> otherwise.</returns>
	/// <param name="indexPosition">Index position.</param>
	public bool ReturnChangeSpeedToFast(int indexPosition)
	{
		if(indexPosition >= ReturnPathLength())
			return false;
		
		if(waypoints[indexPosition].GetComponent<Waypoint>()!=null)
		{
			return(waypoints[indexPosition].GetComponent<Waypoint>().changeSpeedToFast);
		}
		
		return false;
	}

	/// <summary>
	/// Returns the change speed to slow waypoint script data .
	/// </summary>
	/// <returns><c>true</c>, if speed is changed, <c>false</c> otherwise.</returns>
	/// <param name="indexPosition">Index position.</param>
	public bool ReturnChangeSpeedToSlow(int indexPosition)
	{
		if(indexPosition >= ReturnPathLength())
			return false;
		
		if(waypoints[indexPosition].GetComponent<Waypoint>()!=null)
		{
			return(waypoints[indexPosition].GetComponent<Waypoint>().changeSpeedToSlow);
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns the get new speed waypoint script data.
	/// </summary>
	/// <returns>The new speed increase, or 0 when none is given.</returns>
	/// <param name="indexPosition">Index position.</param>
	public float ReturnGetNewSpeed(int indexPosition)
	{
		if(indexPosition >= ReturnPathLength())
			return 0;
		
		if(waypoints[indexPosition].GetComponent<Waypoint>()!=null)
			return(waypoints[indexPosition].GetComponent<Waypoint>().newSpeedIncrease);
		
		return 0;
	}

	/// <summary>
	/// Returns the orient to path waypoint script data .
	/// </summary>
	/// <returns><c>true</c>, if orient to path, <c>false</c> otherwise.</returns>
	/// <param name="indexPosition">Index position.</param>
	public bool ReturnOrientToPath(int indexPosition)
	{
		if(indexPosition >= ReturnPathLength())
			return false;
		
		if(waypoints[indexPosition].GetComponent<Waypoint>()!=null)
		{
			return(waypoints[indexPosition].GetComponent<Waypoint>().orientToPath);
		}
		
		return false;
	}
	/// <summary>
	/// Returns the paused WP .
	/// </summary>
	/// <returns><c>true</c>, if pausedWP, waypoint script parameter <c>false</c> otherwise.</returns>
	/// <param name="indexPosition">Index position.</param>
	public bool ReturnPausedWP(int indexPosition)
	{
		if(indexPosition >= ReturnPathLength())
			return false;
		
		if(waypoints[indexPosition].GetComponent<Waypoint>()!=null)
		{
			return(waypoints[indexPosition].GetComponent<Waypoint>().pause);
		}
		
		return false;
	}

	/// <summary>
	/// Returns the loopAnimation wayopoint script parameter true/false if the animation should loop
	/// </summary>
	/// <returns><c>true</c>, if loopAnimation where returned, <c>false</c> otherwise.</returns>
	/// <param name="indexPosition">Index position.</param>
	public bool ReturnLoopAnimation(int indexPosition)
	{
		if(indexPosition >= ReturnPathLength())
			return false;
		
		if(waypoints[indexPosition].GetComponent<Waypoint>()!=null)
		{
			return(waypoints[indexPosition].GetComponent<Waypoint>().useloopAnimation);
		}
		
		return false;
	}

	/// <summary>
	/// Returns the paused time waypoint script parameter
	/// </summary>
	/// <returns>The paused time.</returns>
	/// <param name="indexPosition">Index position.</param>
	public float ReturnPausedTime(int indexPosition)
	{
		if(indexPosition >= ReturnPathLength())
			return 0;
		
		if(waypoints[indexPosition].GetComponent<Waypoint>()!=null)
		{
			return(waypoints[indexPosition].GetComponent<Waypoint>().pausedTime);
		}
		
		return 0;
	}
}
