using UnityEngine;
using Vuforia;

/// <summary>
/// Shows or hides the target's children with tracking state. When the target is found, an
/// on-texture autoplay video starts. A video still playing after the target has been lost for over
/// 2 seconds is paused.
/// </summary>
public class TrackableEventHandler : MonoBehaviour,
ITrackableEventHandler
{
	#region PRIVATE_MEMBER_VARIABLES
	
	private TrackableBehaviour mTrackableBehaviour;
	
	/// <summary>
	/// Start reports the target as lost, so this keeps the pause timer idle until the first
	/// detection.
	/// </summary>
	private bool mHasBeenFound = false;
	
	private bool mLostTracking = false;
	private float mSecondsSinceLost = 0.0f;
	
	#endregion // PRIVATE_MEMBER_VARIABLES
	
	#region UNTIY_MONOBEHAVIOUR_METHODS
	
	void Start()
	{
		// A TrackableBehaviour is required on this object: the lost and found handlers log its
		// TrackableName.
		mTrackableBehaviour = GetComponent<TrackableBehaviour>();
		if (mTrackableBehaviour)
		{
			mTrackableBehaviour.RegisterTrackableEventHandler(this);
		}
		
		// Always start as if the image was already lost.  This also causes Update() to run.
		OnTrackingLost();
	}
	
	
	void Update()
	{
		if (mHasBeenFound && mLostTracking)
		{
			// If we were showing a full-screen Unity Video and the Target was lost
			// we should wait a couple of seconds. If the Target is found again within this time
			if (mSecondsSinceLost > 2.0f)
			{
				// If the Target was lost for 2 seconds and a Video was running,
				// it means the Video was switched to Fullscreen mode
				VideoPlaybackBehaviour videoPlaybackBehaviour = GetComponentInChildren<VideoPlaybackBehaviour>();
				// The timer is added after the check, so the pause happens on the first frame
				// after more than 2 seconds have built up.
				if (videoPlaybackBehaviour != null)
				{
					if (videoPlaybackBehaviour.CurrentState == VideoPlayerHelper.MediaState.PLAYING)
					{
						videoPlaybackBehaviour.VideoPlayer.Pause();
					}
				}
				
				// After pausing, we don't need to count anymore
				mLostTracking = false;
			}
			
			// Count that little interval since we lost tracking
			mSecondsSinceLost += Time.deltaTime;
		}
	}
	
	#endregion // UNTIY_MONOBEHAVIOUR_METHODS
	
	#region PUBLIC_METHODS
	
	/// <summary>
	/// Implementation of the ITrackableEventHandler function called when the
	/// tracking state changes.
	/// </summary>
	public void OnTrackableStateChanged(
		TrackableBehaviour.Status previousStatus,
		TrackableBehaviour.Status newStatus)
	{
		// These three statuses count as visible; every other status is treated as lost.
		if (newStatus == TrackableBehaviour.Status.DETECTED ||
		    newStatus == TrackableBehaviour.Status.TRACKED ||
		    newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
		{
			OnTrackingFound();
		}
		else 
		{
			OnTrackingLost();
		}
	}
	
	#endregion // PUBLIC_METHODS
	
	
	
	#region PRIVATE_METHODS
	
	void OnTrackingFound()
	{
		Renderer[] rendererComponents = GetComponentsInChildren<Renderer>();
		Collider[] colliderComponents = GetComponentsInChildren<Collider>();
		
		// Enable rendering:
		foreach (Renderer component in rendererComponents)
		{
			component.enabled = true;
		}
		
		// Enable colliders:
		foreach (Collider component in colliderComponents)
		{
			component.enabled = true;
		}
		
		Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
		
		VideoPlaybackBehaviour mVideoPlaybackBehaviour = GetComponentInChildren<VideoPlaybackBehaviour>();
		if (mVideoPlaybackBehaviour)
		{
			// Only autoplay videos that can render on texture are resumed here; other videos are
			// left untouched.
			if (mVideoPlaybackBehaviour.AutoPlay && mVideoPlaybackBehaviour.VideoPlayer.IsPlayableOnTexture())
			{
				// If it is an on-texture video: check if it is prepared,
				// but not playing already
				
				VideoPlayerHelper.MediaState state = mVideoPlaybackBehaviour.VideoPlayer.GetStatus();
				
				// PLAYING and any other state are left as they are.
				if (state == VideoPlayerHelper.MediaState.PAUSED ||
				    state == VideoPlayerHelper.MediaState.READY ||
				    state == VideoPlayerHelper.MediaState.STOPPED)
				{
					// Pause all other videos before starting
					// the one we need
					PauseOtherVideos(mVideoPlaybackBehaviour);
					
					// If the video was previously paused or stopped, resume playback
					mVideoPlaybackBehaviour.VideoPlayer.Play(false, mVideoPlaybackBehaviour.VideoPlayer.GetCurrentPosition());
				}
				else if (state == VideoPlayerHelper.MediaState.REACHED_END)
				{
					// If it has reached the end, restart playback
					PauseOtherVideos(mVideoPlaybackBehaviour);
					
					mVideoPlaybackBehaviour.VideoPlayer.Play(false, 0);
				}
			}
		}
		
		mHasBeenFound = true;
		// This cancels a pending pause if the target returns within 2 seconds.
		mLostTracking = false;
	}
	
	
	void OnTrackingLost()
	{
		
		Renderer[] rendererComponents = GetComponentsInChildren<Renderer>();
		Collider[] colliderComponents = GetComponentsInChildren<Collider>();
		
		// Disable rendering:
		foreach (Renderer component in rendererComponents)
		{
			component.enabled = false;
		}
		
		// Disable colliders:
		foreach (Collider component in colliderComponents)
		{
			component.enabled = false;
		}
		
		Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
		
		mLostTracking = true;
		// Each loss restarts the count from zero.
		mSecondsSinceLost = 0.0f;
	}
	
	/// Pause all video playbacks except the one given as argument
	/// As at the moment only one video playback at a time is supported
	/// this will prevent simultaneous video playback
	private void PauseOtherVideos(VideoPlaybackBehaviour currentVideo)
	{
		// Scans the scene for every active VideoPlaybackBehaviour each time one starts.
		VideoPlaybackBehaviour[] objects = (VideoPlaybackBehaviour[])FindObjectsOfType(typeof(VideoPlaybackBehaviour));
		foreach (VideoPlaybackBehaviour video in objects)
		{
			if (video != currentVideo)
			{
				if (video.CurrentState == VideoPlayerHelper.MediaState.PLAYING)
				{
					video.VideoPlayer.Pause();
				}
			}
		}
	}
	
	#endregion // PRIVATE_METHODS
}
