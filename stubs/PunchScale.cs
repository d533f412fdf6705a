// Stand-in for the tween extension: there is nothing to draw, so the punch does nothing.
public static class PunchScaleExtension
{
    public static void PunchScale(this UnityEngine.GameObject target, UnityEngine.Vector3 amount, float time, float delay) { }
}
