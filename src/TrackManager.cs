/*
 * Alternates two track pieces. Each Position call moves one piece to the caller's start point with
 * y forced to 0, and sets NextTrack to the piece just moved. Start makes Track_A the first
 * NextTrack. The start and end point properties are stored for other scripts and are not written
 * by this class.
 */
using UnityEngine;

public class TrackManager : MonoBehaviour 
{
	public enum TrackName
	{
		None,
		Track_A = 1,
		Track_B = 2
	};

	public GameObject track_A = null;
	public GameObject track_B = null;

	public IceBucketManager iceBManager = null;

	TrackName m_NextTrack;
	Vector3 m_NextTrackStartPoint = Vector3.zero;
	Vector3 m_NextTrackEndPoint = Vector3.zero;

	bool FirstTrack = true;

	public TrackName NextTrack 
	{
		get{
			return m_NextTrack;
		}
		set{
			m_NextTrack = value;
		}
	}

	public Vector3 NextTrackStartPoint 
	{
		get{
			return m_NextTrackStartPoint;
		}
		set{
			m_NextTrackStartPoint = value;
		}
	}

	public Vector3 NextTrackEndPoint 
	{
		get{
			return m_NextTrackEndPoint;
		}
		set{
			m_NextTrackEndPoint = value;
		}
	}

	void Start ()
	{
		NextTrack = TrackName.Track_A;

		if(iceBManager)
		{
		}
	}
	
	public void Position_B_Before_A (Vector3 startPoint) 
	{		
		if(track_B)
		{
			// Zeroing y keeps the piece on the ground plane whatever height the given point has.
			startPoint.y = 0;
			track_B.transform.position = startPoint;
			NextTrack = TrackName.Track_B;

			if(iceBManager && !FirstTrack)
			{
			}

			// Cleared after the first call, so only that first call sees FirstTrack true.
			FirstTrack = false;

			System.GC.Collect();
		}
	}

	public void Position_A_Before_B (Vector3 startPoint) 
	{		
		if(track_A)
		{
			startPoint.y = 0;
			track_A.transform.position = startPoint;
			NextTrack = TrackName.Track_A;

			if(iceBManager)
			{
			}

			System.GC.Collect();
		}
	}
}
