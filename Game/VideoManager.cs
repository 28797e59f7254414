/*
 * Plays one video by id through MediaPlayerCtrl and fetches its stream address on first play. When
 * no media is ready and the device is online, PlayPause sets loading and calls PrepareVideo, whose
 * resolver coroutine calls FinishLoadingUrls. That method hands a 360p MP4 address to
 * DecryptionFinished, directly or after decryption. DecryptionFinished stores the address and
 * marks mediaReady, and while loading is set it calls PlayPause again to start playback.
 */
using UnityEngine;
using UnityEngine.UI;
using YoutubeLight;

public class VideoManager : MonoBehaviour {

	public string videoId;
	public MediaPlayerCtrl medCRL;
	public Text playButtonText;
	public Text infoText;
	RequestResolver resolver;
	bool playing;
	bool loading;
	bool mediaReady;

	public void PrepareVideo()
	{
		// Each call adds another RequestResolver component to this object and keeps only the
		// newest one in resolver.
		resolver = gameObject.AddComponent<RequestResolver>();
		StartCoroutine(resolver.GetDownloadUrls(FinishLoadingUrls, videoId, false));
	}

	void FinishLoadingUrls()
	{
		foreach (VideoInfo info in resolver.videoInfos) {
			print (info.VideoType + " - " + info.Resolution);
			// Takes only the first MP4 stream at 360p.
			if (info.VideoType == VideoType.Mp4 && info.Resolution == 360) {
				// If the video has been marked for decryption then call the decipher method on it.
				if (info.RequiresDecryption) {
					print ("Decript");
					StartCoroutine (resolver.DecryptDownloadUrl (DecryptionFinished, info));
				} else {
					DecryptionFinished (info.DownloadUrl);
				}
				return;
			}

		}
		// No 360p MP4: loading ends, so the next tap asks again.
		loading = false;
		playButtonText.text = "▶";
		infoText.text = string.Empty;
	}

	public void DecryptionFinished(string url)
	{
		medCRL.m_strFileName = url;
		mediaReady = true;
		if (loading) {
			loading = false;
			PlayPause ();
			infoText.text = string.Empty;
		}
	}

	public void PlayPause()
	{
		if (!loading) {
			if (mediaReady) {
				if (playing) {
					playing = false;
					medCRL.Pause ();
					playButtonText.text = "▶";
				} else {
					// The first play enables the disabled player instead of calling Play; later
					// plays resume it with Play.
					if (!medCRL.enabled) {
						medCRL.enabled = true;
						playButtonText.text = string.Empty;
						playing = true;
					} else {
						playing = true;
						medCRL.Play ();
						playButtonText.text = string.Empty;
					}
				}
			} else {
				if (Application.internetReachability != NetworkReachability.NotReachable) {
					if (!loading) {
						PrepareVideo ();
						playing = false;
						playButtonText.text = string.Empty;
						infoText.text = "Loading, please wait...";
						loading = true;
					}
				} else {
					infoText.text = "Turn on wifi or data and try again...";
				}
			}
		}
	}
}
