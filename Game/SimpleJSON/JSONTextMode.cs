/*
 * Two JSON text layouts: compact, or indented.
 */
namespace SimpleJSON {
	public enum JSONTextMode {
		Compact = 0,
		Indent = 1,
	}
}
