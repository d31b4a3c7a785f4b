/// <summary>
/// Paging direction of the album, handbook and shop carousels.
/// </summary>
public enum ScrollDirection {
	Left = 0,
	Right
}
