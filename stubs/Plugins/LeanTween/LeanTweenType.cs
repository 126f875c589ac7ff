// Stand-in for the LeanTween plug-in (tweening): the easing kinds.
public enum LeanTweenType
{
    linear, easeOutQuad, easeInOutQuad, easeOutQuart, easeOutExpo, easeInOutExpo, easeOutCirc, easeOutBounce, easeInBack,
    easeOutElastic, animationCurve
}
