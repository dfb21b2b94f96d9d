/*
 * String constants for achievement and event identifiers. String here is System.String, the same
 * type as string, so System must stay imported. One event constant sits among the achievements.
 */
using System;

public static class GPGSAcheivements
{
	public const String achievement_first_steps = "GPGS_ACHIEVEMENT_FIRST_STEPS_ID";
	public const String achievement_all_the_diamonds_are_belong_to_you = "GPGS_ACHIEVEMENT_ALL_THE_DIAMONDS_ID";
	public const String achievement_covergirl_daily_winner = "GPGS_ACHIEVEMENT_DAILY_WINNER_ID";
	public const String event_event_test = "GPGS_EVENT_TEST_ID";
	public const String achievement_fashion_goddess = "GPGS_ACHIEVEMENT_FASHION_GODDESS_ID";
	public const String achievement_covergirl_weekly_winner = "GPGS_ACHIEVEMENT_WEEKLY_WINNER_ID";
}
