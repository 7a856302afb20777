// Vertical screen anchor of the clouds.
public enum ECloudPositionPivot
{
	Bottom,
	Middle,
	Top
}
