/*
 * Enumerations for stream kind, audio codec and video container, two of them with an Unknown
 * fallback.
 */
namespace YoutubeLight {
	public enum AdaptiveType {
		None = 0,
		Audio = 1,
		Video = 2,
	}

	public enum AudioType {
		Aac = 0,
		Mp3 = 1,
		Vorbis = 2,
		Unknown = 3,
	}

	public enum VideoType {
		Mobile = 0,
		Flash = 1,
		Mp4 = 2,
		WebM = 3,
		Unknown = 4,
	}
}
