// Crowd row, front to back.
public enum ECrowdType
{
	Front,
	MidFront,
	MidBack,
	Back
}
