// Stand-in for the YoutubeLight plug-in, which asks the video service for a video's stream
// addresses. The service is out of reach, so a video id is looked up in a local folder instead:
// HostSettings.VideoFolder/<videoId>/ holds one file per stream, named by its resolution
// (e.g. "360.mp4", "720.webm").
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace YoutubeLight
{
    public class VideoInfo
    {
        public VideoType VideoType { get; set; }
        public int Resolution { get; set; }
        public bool RequiresDecryption { get; set; }
        public string DownloadUrl { get; set; }
    }

    public class RequestResolver : MonoBehaviour
    {
        /// <summary>The streams found by the last GetDownloadUrls.</summary>
        public List<VideoInfo> videoInfos = new List<VideoInfo>();

        /// <summary>
        /// Lists the video's streams into videoInfos, then calls callback a frame later, as a
        /// request would. A video with no folder has no streams.
        /// </summary>
        public IEnumerator GetDownloadUrls(Action callback, string videoId, bool decryptSignature)
        {
            yield return null;
            videoInfos = new List<VideoInfo>();
            string folder = Path.Combine(HostSettings.VideoFolder, videoId);
            if (Directory.Exists(folder))
            {
                string[] files = Directory.GetFiles(folder);
                Array.Sort(files, StringComparer.Ordinal);
                foreach (string file in files)
                {
                    int resolution;
                    int.TryParse(Path.GetFileNameWithoutExtension(file), out resolution);
                    videoInfos.Add(new VideoInfo
                    {
                        VideoType = TypeOf(Path.GetExtension(file).ToLowerInvariant()),
                        Resolution = resolution,
                        RequiresDecryption = false,
                        DownloadUrl = "file://" + Path.GetFullPath(file)
                    });
                }
            }
            callback();
        }

        /// <summary>Local files need no deciphering: the address is handed back as it is.</summary>
        public IEnumerator DecryptDownloadUrl(Action<string> callback, VideoInfo videoInfo)
        {
            yield return null;
            videoInfo.RequiresDecryption = false;
            callback(videoInfo.DownloadUrl);
        }

        static VideoType TypeOf(string extension)
        {
            switch (extension)
            {
                case ".mp4": return VideoType.Mp4;
                case ".webm": return VideoType.WebM;
                case ".3gp": return VideoType.Mobile;
                case ".flv": return VideoType.Flash;
                default: return VideoType.Unknown;
            }
        }
    }
}
