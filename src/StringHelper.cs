using System.Collections;
using System.Text;

/// <summary>
/// String helpers for saved text and log output.
/// </summary>
public static class StringHelper {

	/// <summary>
	/// Splits by the whole separator and keeps empty parts, e.g. "a||b" by "|" gives a, "", b.
	/// A null string gives no parts.
	/// </summary>
	public static string[] GetStringArrayBy( this string s, string separator ) {

		if ( s == null ) {
			return new string[ 0 ];
		}

		return s.Split( new string[] { separator }, System.StringSplitOptions.None );

	}

	/// <summary>
	/// Writes a list as "[a, b, c]"; a null list as "null".
	/// </summary>
	public static string ListToString( IList list ) {

		if ( list == null ) {
			return "null";
		}

		StringBuilder sb = new StringBuilder( "[" );

		for ( int i = 0 ; i < list.Count ; i++ ) {

			if ( i > 0 ) {
				sb.Append( ", " );
			}

			sb.Append( list[ i ] );

		}

		return sb.Append( "]" ).ToString();

	}

	/// <summary>
	/// Writes a dictionary as "{key:value, key:value}"; a null dictionary as "null".
	/// </summary>
	public static string DictionaryToString( IDictionary dict ) {

		if ( dict == null ) {
			return "null";
		}

		StringBuilder sb = new StringBuilder( "{" );

		foreach ( DictionaryEntry entry in dict ) {

			if ( sb.Length > 1 ) {
				sb.Append( ", " );
			}

			sb.Append( entry.Key ).Append( ":" ).Append( entry.Value );

		}

		return sb.Append( "}" ).ToString();

	}

}
