using UnityEngine;

/// <summary>
/// The camera that frames the pet for a share picture, with a diagnosis hashtag and a description
/// under it. TakeScreenshot shows it and writes the picture as a PNG to the given path at the end
/// of the frame; the caller hides it again with Toggle(false) once the file exists.
/// </summary>
public static class ScreenshotCamera {

	private static bool _isShown;

	public static void TakeScreenshot( string filePath, string diagnosisTag, string descriptionTag ) {

		if ( !_isShown ) {
			Toggle( true );
		}

		Debug.Log( string.Format( "ScreenshotCamera:TakeScreenshot - {0}, tag={1}, description={2}", filePath, diagnosisTag, descriptionTag ) );

		Application.CaptureScreenshot( filePath );

	}

	public static void Toggle( bool show ) {

		_isShown = show;

	}

}
