/// <summary>
/// Picture types of the Graph picture edge (/{user-id}/picture?type=...).
/// </summary>
public enum FBProfileImageSize
{
	square
}
