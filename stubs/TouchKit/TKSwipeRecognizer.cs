// Stand-in for TouchKit (global namespace): the swipe recognizer. It raises gestureRecognizedEvent when TouchKit.Swipe
// sends it a swipe; its time and distance settings are for reading a touch screen, which there is none of here.
using System;

public enum TKSwipeDirection
{
	Left,
	Right,
	Up,
	Down
}

public class TKSwipeRecognizer : TKAbstractGestureRecognizer
{
	public event Action<TKSwipeRecognizer> gestureRecognizedEvent;

	public TKSwipeRecognizer(float timeToSwipe, float minimumDistanceCm)
	{
	}

	public TKSwipeDirection completedSwipeDirection { get; private set; }

	internal void Recognize(TKSwipeDirection direction)
	{
		completedSwipeDirection = direction;
		Action<TKSwipeRecognizer> handler = gestureRecognizedEvent;
		if (handler != null)
		{
			handler(this);
		}
	}
}
