// Stand-in for TouchKit (global namespace): keeps the gesture recognizers that the game adds, and raises a
// recognizer's event when the device stand-in sends that gesture (Swipe); there is no touch screen to read.
using System.Collections.Generic;
using System.Linq;

public static class TouchKit
{
	static readonly List<TKAbstractGestureRecognizer> recognizers = new List<TKAbstractGestureRecognizer>();

	public static void addGestureRecognizer(TKAbstractGestureRecognizer recognizer)
	{
		if (recognizer != null && !recognizers.Contains(recognizer))
		{
			recognizers.Add(recognizer);
		}
	}

	public static void removeGestureRecognizer(TKAbstractGestureRecognizer recognizer)
	{
		recognizers.Remove(recognizer);
	}

	/// <summary>Sends a swipe in that direction to every swipe recognizer added; answers how many recognized it.</summary>
	public static int Swipe(TKSwipeDirection direction)
	{
		int recognized = 0;
		foreach (TKSwipeRecognizer swipe in recognizers.OfType<TKSwipeRecognizer>().ToArray())
		{
			if (recognizers.Contains(swipe))
			{
				swipe.Recognize(direction);
				recognized++;
			}
		}
		return recognized;
	}
}
