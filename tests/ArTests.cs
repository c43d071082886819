using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Vuforia;
using Xunit;
using Status = Vuforia.TrackableBehaviour.Status;
using State = VideoPlayerHelper.MediaState;

public class ArTests {

	static void See (string target, Status status) {
		// SetStatus calls the registered handlers at once; the extra frame lets reactions driven
		// by Update run.
		Play.Get<TrackableBehaviour> (target).SetStatus (status);
		Play.Frames (1);
	}

	static VideoPlaybackBehaviour Video (string name) {
		return Host.Objects ().First (g => g.name == name).GetComponent<VideoPlaybackBehaviour> ();
	}

	/// <summary>Taps the Nth button OnGUI drew, then lets the next frame draw.</summary>
	static void Tap (int button) {
		// Only draws of kind Button count, in drawing order, so 0 is the first button drawn; the
		// tap lands one pixel inside its top-left corner.
		Rect rect = Host.Drawn.Where (d => d.what == "Button").ElementAt (button).rect;
		Host.Tap (rect.x + 1, rect.y + 1);
		Play.Frames (2);
	}

	[Fact]
	public void FoundTargetPlaysItsVideoAndALostOnePausesAfterTwoSeconds () {
		Play.Open (1);
		Assert.False (Video ("Video0").GetComponent<Renderer> ().enabled);
		See ("ImageTarget0", Status.TRACKED);
		Assert.True (Video ("Video0").GetComponent<Renderer> ().enabled);
		Assert.Equal (State.PLAYING, Video ("Video0").CurrentState);
		// ImageTarget0 is still tracked, yet Video0 pauses, so only one video is expected to play
		// at a time.
		See ("ImageTarget1", Status.DETECTED);
		Assert.Equal (State.PAUSED, Video ("Video0").CurrentState);
		Assert.Equal (State.PLAYING, Video ("Video1").CurrentState);
		See ("ImageTarget1", Status.NOT_FOUND);
		Assert.False (Video ("Video1").GetComponent<Collider> ().enabled);
		// Counting See's own frame, Video1 still plays 56 frames after the loss and is paused 66
		// frames after it, which brackets the pause delay.
		Play.Frames (55);
		Assert.Equal (State.PLAYING, Video ("Video1").CurrentState);
		Play.Frames (10);
		Assert.Equal (State.PAUSED, Video ("Video1").CurrentState);
	}

	[Fact]
	public void TargetBackWithinTwoSecondsKeepsPlayingAndAnEndedVideoRestarts () {
		Play.Open (1);
		VideoPlaybackBehaviour video = Video ("Video0");
		See ("ImageTarget0", Status.TRACKED);
		See ("ImageTarget0", Status.NOT_FOUND);
		// The target comes back 31 frames after the loss, under that bracket, and the next 60
		// frames show that no pause fired late.
		Play.Frames (30);
		See ("ImageTarget0", Status.EXTENDED_TRACKED);
		Play.Frames (60);
		Assert.Equal (State.PLAYING, video.CurrentState);
		// A shorter clip lets Advance clamp the position and set REACHED_END within the next 40
		// frames.
		video.ClipLength = 4;
		Play.Frames (40);
		Assert.Equal (State.REACHED_END, video.CurrentState);
		See ("ImageTarget0", Status.NOT_FOUND);
		See ("ImageTarget0", Status.TRACKED);
		Assert.Equal (State.PLAYING, video.CurrentState);
		// A position near zero shows that Play was called again from the start, not resumed where
		// the clip ended.
		Assert.True (video.VideoPlayer.GetCurrentPosition () < 0.1f);
	}

	[Fact]
	public void ScreenshotIsCapturedSharedClosedAndTheBackButtonLeaves () {
		Play.Open (1);
		Play.Click ("BotonCerrarInstrucciones");
		Tap (0);
		Assert.Contains (Host.Drawn, d => d.what == "Texture 1080x1920");
		Tap (1);
		string shared = Path.Combine (PathLocation.getExternalDirectory (), "Share.png");
		Assert.Equal (1080, Play.Fetch ("file://" + shared).texture.width);
		AndroidJavaObject activity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject> ("currentActivity");
		string intent = activity.calls.Last ();
		Assert.Contains ("setAction(android.content.Intent.ACTION_SEND)", intent);
		Assert.Contains ("EXTRA_STREAM, android.net.Uri parse(file://" + shared + ")", intent);
		Assert.Contains ("setType(image/png)", intent);
		// The capture is read by reflection before the close, because the close destroys it and
		// the field then tests false as a Unity object.
		Texture2D capture = (Texture2D)typeof (screenshot_calsazo).GetField ("texCaptureScreen", BindingFlags.NonPublic | BindingFlags.Instance).GetValue (Play.Get<screenshot_calsazo> ("Screenshot"));
		Tap (0);
		Assert.False (File.Exists (shared));
		Assert.False ((bool)capture);
		// With the capture closed, the second button goes back; UIManager exists only in the menu
		// level.
		Tap (1);
		Assert.NotNull (GameObject.Find ("UIManager"));
	}
}
