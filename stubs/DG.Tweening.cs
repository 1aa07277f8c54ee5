// Stand-in for the DOTween tweening library: CameraController.cs only names its namespace, and a
// namespace exists for the compiler only while it holds a type.
namespace DG.Tweening {
    internal static class DOTween { }
}
