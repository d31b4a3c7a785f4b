using UnityEngine;
using System.IO;

/// <summary>
/// Screenshot and picture files on the device.
/// </summary>
public static class FileHelper {

	/// <summary>
	/// Loads a PNG file as a texture named after the file without folder or extension, e.g.
	/// ".../3I5.png" gives "3I5", which AlbumManager splits by "I" for the pet number. A missing
	/// file gives null.
	/// </summary>
	public static Texture2D LoadPNG( string filePath ) {

		if ( !File.Exists( filePath ) ) {
			return null;
		}

		Texture2D texture = new Texture2D( 2, 2 );
		texture.LoadImage( File.ReadAllBytes( filePath ) );
		texture.name = Path.GetFileNameWithoutExtension( filePath );

		return texture;

	}

	/// <summary>
	/// A missing file (or a null path) is ignored.
	/// </summary>
	public static void DeleteFile( string filePath ) {

		if ( File.Exists( filePath ) ) {
			File.Delete( filePath );
		}

	}

}
