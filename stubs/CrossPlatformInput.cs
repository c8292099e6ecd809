// Stand-in for the Standard Assets CrossPlatformInput package: the namespace only (the game just names it).
namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager { }
}
