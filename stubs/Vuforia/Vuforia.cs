// Stand-in for the Vuforia SDK (TrackableBehaviour, ITrackableEventHandler) and its video-playback sample
// classes (VideoPlaybackBehaviour, VideoPlayerHelper). There is no camera and no decoding: the host
// changes a target's status, and a video is a small state machine whose clip length the host sets.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia {

	public interface ITrackableEventHandler {
		void OnTrackableStateChanged (TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
	}

	public class TrackableBehaviour : MonoBehaviour {

		public enum Status { NOT_FOUND, UNKNOWN, UNDEFINED, DETECTED, TRACKED, EXTENDED_TRACKED }

		readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler> ();
		public string TrackableName;
		public Status CurrentStatus { get; private set; }

		public void RegisterTrackableEventHandler (ITrackableEventHandler handler) {
			handlers.Add (handler);
		}

		/// <summary>Host-only: the camera now sees the target with this status.</summary>
		public void SetStatus (Status status) {
			Status previous = CurrentStatus;
			CurrentStatus = status;
			foreach (ITrackableEventHandler handler in handlers.ToArray ())
				handler.OnTrackableStateChanged (previous, status);
		}
	}
}

public class VideoPlaybackBehaviour : MonoBehaviour {

	public bool AutoPlay;
	/// <summary>Host-only: the clip's length in seconds.</summary>
	public float ClipLength = 10;
	public VideoPlayerHelper VideoPlayer { get; } = new VideoPlayerHelper ();

	public VideoPlayerHelper.MediaState CurrentState {
		get { return VideoPlayer.GetStatus (); }
	}

	void Update () {
		VideoPlayer.Advance (Time.deltaTime, ClipLength);
	}
}

public class VideoPlayerHelper {

	public enum MediaState { REACHED_END, PAUSED, STOPPED, PLAYING, READY, NOT_READY, ERROR }

	MediaState state = MediaState.READY;
	float position;

	public bool Play (bool fullScreen, float seekPosition) {
		position = seekPosition;
		state = MediaState.PLAYING;
		return true;
	}

	public bool Pause () {
		if (state != MediaState.PLAYING)
			return false;
		state = MediaState.PAUSED;
		return true;
	}

	public MediaState GetStatus () {
		return state;
	}

	public float GetCurrentPosition () {
		return position;
	}

	public bool IsPlayableOnTexture () {
		return true;
	}

	internal void Advance (float seconds, float length) {
		if (state != MediaState.PLAYING)
			return;
		position += seconds;
		if (position >= length) {
			position = length;
			state = MediaState.REACHED_END;
		}
	}
}
