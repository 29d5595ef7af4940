namespace CSWPFAnimatedGIF
{
    /// <summary>
    /// Codes of AnimatedGIFControl.AnimatedGIFControlLoaded: Godown is the wait animation
    /// (paywait, 2) shown while a request goes out.
    /// </summary>
    public enum AnimationWay
    {
        Godown = 2
    }
}
