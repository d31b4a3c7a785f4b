/// <summary>
/// Text shown to the player. The game ships English only, so a key is its own text; arguments are
/// formatted into it, e.g. Localize("You need {0}", "25[Poop]") gives "You need 25[Poop]".
/// </summary>
public static class LocalizeHelper {

	public static string Localize( string key, params object[] args ) {

		if ( args == null || args.Length == 0 ) {
			return key;
		}

		return string.Format( key, args );

	}

}
