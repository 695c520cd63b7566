using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;

/// <summary>
/// Reads values out of text by a format: %s takes the text up to the next literal of the format
/// (to the end when there is none), %i an int, %f a float (invariant culture), and any other
/// character must match. It stops at the first mismatch and returns what it has read, e.g.
/// Scan("%s=%i", "Oval=4,0,") gives "Oval" and 4.
/// </summary>
public static class TextScanner {

	public static ArrayList Scan(string format, string text) {
		ArrayList result = new ArrayList();
		int f = 0;
		int pos = 0;

		while (f < format.Length) {
			if (format[f] == '%' && f + 1 < format.Length) {
				char kind = format[f + 1];
				f += 2;

				if (kind == 's') {
					// The literal is the format text up to the next '%' or the end.
					int next = format.IndexOf('%', f);
					string literal = (next < 0) ? format.Substring(f) : format.Substring(f, next - f);
					int end = (literal.Length == 0) ? -1 : text.IndexOf(literal, pos);
					if (end < 0) {
						end = text.Length;
					}
					result.Add(text.Substring(pos, end - pos));
					pos = end;
				} else if (kind == 'i') {
					Match m = Regex.Match(text.Substring(pos), @"^[-+]?\d+");
					int i;
					if (!m.Success || !int.TryParse(m.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) {
						break;
					}
					result.Add(i);
					pos += m.Length;
				} else {
					Match m = Regex.Match(text.Substring(pos), @"^[-+]?(\d+\.?\d*|\.\d+)([eE][-+]?\d+)?");
					float v;
					if (!m.Success || !float.TryParse(m.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) {
						break;
					}
					result.Add(v);
					pos += m.Length;
				}
			} else {
				if (pos >= text.Length || text[pos] != format[f]) {
					break;
				}
				pos++;
				f++;
			}
		}
		return result;
	}
}
