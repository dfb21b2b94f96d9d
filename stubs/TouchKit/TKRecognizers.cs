// Stand-in for TouchKit (global namespace): the pan and any-touch recognizers, types only: the game declares fields
// of them and never makes one.
public class TKPanRecognizer : TKAbstractGestureRecognizer
{
}

public class TKAnyTouchRecognizer : TKAbstractGestureRecognizer
{
}
