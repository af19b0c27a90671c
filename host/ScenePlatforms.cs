/// <summary>
/// Platform area of the scene: Google (GoogleGame), Ios (IosGame) and Twitter (TwitterGame). Their plugins (Stan's
/// Assets stand-ins) make their own manager objects on first use.
/// </summary>
public partial class SceneBuilder
{
    partial void BuildPlatforms()
    {
        Root("Google").AddComponent<GoogleGame>();
        Root("Ios").AddComponent<IosGame>();
        Root("Twitter").AddComponent<TwitterGame>();
    }
}
