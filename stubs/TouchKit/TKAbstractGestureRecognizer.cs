// Stand-in for TouchKit (global namespace): what every gesture recognizer is, so that TouchKit can keep them.
public abstract class TKAbstractGestureRecognizer
{
}
