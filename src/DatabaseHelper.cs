using System.Globalization;

/// <summary>
/// Reads values from data-file cells and server text. Numbers use the invariant culture, so "1.5"
/// reads the same on every device.
/// </summary>
public static class DatabaseHelper {

	/// <summary>
	/// The cell as an int, or defaultValue when it is empty or not a whole number.
	/// </summary>
	public static int GetInt( string s, int defaultValue = 0 ) {

		int value;

		if ( int.TryParse( s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value ) ) {
			return value;
		}

		return defaultValue;

	}

	/// <summary>
	/// The cell as a float, or defaultValue when it is empty or not a number.
	/// </summary>
	public static float GetFloat( string s, float defaultValue = 0 ) {

		float value;

		if ( float.TryParse( s, NumberStyles.Float, CultureInfo.InvariantCulture, out value ) ) {
			return value;
		}

		return defaultValue;

	}

	/// <summary>
	/// Splits by the given separator ("|", "-", "I"), keeping empty parts.
	/// </summary>
	public static string[] GetStringArrayBy( string s, string separator ) {

		return StringHelper.GetStringArrayBy( s, separator );

	}

}
