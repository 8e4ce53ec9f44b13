/// <summary>
/// sm standard button size (20/dp).
/// </summary>
public enum AN_PlusBtnSize {
	/// <summary>
	/// Implicit values: SIZE_SMALL is 0 through SIZE_STANDARD at 3; order decides each value.
	/// </summary>
	SIZE_SMALL,
	SIZE_MEDIUM,
	SIZE_TALL,
	SIZE_STANDARD
}
