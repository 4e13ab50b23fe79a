/// <summary>
/// Record of one numbered situation: an image name, the x, y, b and a values, music and sound cue
/// names, a frame length, an animation sequence and a loop flag, all set by the constructor.
/// ToString joins the number and image name with a dash, so situation 3 with image "cave" gives
/// "3-cave".
/// </summary>
public class Situation
{
    public int noSituation;
    public string imageName;
    public int x;
    public int y;
    public int b;
    public int a;
    public string musicCueName;
    public string soundCueName;
    public int frameLength;
    public string animationSequence;
    public bool loopAnimation;

    public Situation(int pNoSituation, string pImageName, int pX, int pY, int pB, int pA,
        string pMusicCueName, string pSoundCueName, int pFrameLength, string pAnimationSequence, bool pLoopAnimation)
    {
        noSituation = pNoSituation;
        imageName = pImageName;
        x = pX;
        y = pY;
        b = pB;
        a = pA;
        musicCueName = pMusicCueName;
        soundCueName = pSoundCueName;
        frameLength = pFrameLength;
        animationSequence = pAnimationSequence;
        loopAnimation = pLoopAnimation;
    }

    public override string ToString()
    {
        return noSituation.ToString() + "-" + imageName;
    }
}
