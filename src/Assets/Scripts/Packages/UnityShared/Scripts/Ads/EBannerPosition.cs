/*
 * Banner screen positions: top, bottom, centre or one of four corners.
 */
namespace UnityShared.Ads
{
	public enum EBannerPosition
	{
		Top,
		Bottom,
		Center,
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight
	}
}
