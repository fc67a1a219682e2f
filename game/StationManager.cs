/*
 * Keeps the level's stations sorted by a key of place and station type, with the scene's one
 * instance found on first use.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stations standing in the level, by place and type.
/// </summary>
public class StationManager : MonoBehaviour
{
	static StationManager _active;

	public static StationManager Active
	{
		get
		{
			if(_active == null)
				_active = FindObjectOfType(typeof(StationManager)) as StationManager;
			return _active;
		}
	}

	public readonly SortedDictionary<StationKey, StationBehavior> stations = new SortedDictionary<StationKey, StationBehavior>();

	public void AddStationFull(Station_Type type, BlockCoord coord, int score, StationBehavior station)
	{
		// Indexing, unlike Add, replaces a station already stored at the same place and type
		// instead of throwing.
		stations[new StationKey(coord, type)] = station;
	}

	public void RemoveStation(Station_Type type, BlockCoord coord)
	{
		stations.Remove(new StationKey(coord, type));
	}
}
