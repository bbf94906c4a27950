/// <summary>
/// Sets whether the image should be captured as a thumbnail or full-sized image.
/// </summary>
public enum AN_CameraCaptureType	{
	/// <summary>
	/// Declaration order fixes the values: Thumbnail is 0, FullSizePhoto is 1.
	/// </summary>
	Thumbnail,                                         // A thumbnail image
	FullSizePhoto,                                     // A full-sized image
}
