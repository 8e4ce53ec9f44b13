/// <summary>
/// Two capture modes: a small thumbnail or the full-size photo.
/// </summary>
public enum AN_CameraCaptureType {
	Thumbnail,
	FullSizePhoto
}
