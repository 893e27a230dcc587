using System;

/// <summary>
/// One enemy path of WaveManager's inspector lists. IDs are 1-based (0 = none); waveIsNotUsed marks a free semi-boss path.
/// </summary>
[Serializable]
public class PathWaveData
{
	public int pathID;
	public int nextPathID;
	public int notAllowedPathID;
	public bool waveIsNotUsed = true;
	public WaypointsManager PathWaypoints;
}
