// Stand-in for the iTween asset's camera fade: nothing is drawn here, so each call does nothing.
public static class iTween
{
    public static void CameraFadeAdd()
    {
    }

    public static void CameraFadeTo(float amount, float time)
    {
    }

    public static void CameraFadeFrom(float amount, float time)
    {
    }
}
