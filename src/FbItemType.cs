/// <summary>
/// Row kinds of the friends panel: an invited friend, or a friend who joined and whose reward can be collected.
/// </summary>
public enum FbItemType
{
	Invited,
	Collect
}
