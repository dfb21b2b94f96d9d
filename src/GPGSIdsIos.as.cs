/*
 * Same two constant names and values as GPGSIds, in a separate class.
 */
using System;

public static class GPGSIdsIos
{
	public const String event_event_test = "GPGS_EVENT_TEST_ID";

	public const String achievement_test_achievement = "GPGS_ACHIEVEMENT_TEST_ID";

}
