/// <summary>
/// The annotation to use when rendering the bubble. 
/// </summary>
public enum AN_PlusBtnAnnotation {
	/// <summary>
	/// Implicit values 0 to 2 in declared order; inserting members shifts them.
	/// </summary>
	ANNOTATION_NONE,
	ANNOTATION_BUBBLE,
	ANNOTATION_INLINE
}
