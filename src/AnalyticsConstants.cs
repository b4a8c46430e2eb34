/// <summary>
/// Holds the string names that go to the analytics service: event names first, then the keys used
/// in each event's parameter dictionary. Callers pass an event name to
/// AnalyticsManager.trackAnalytics and build the parameter dictionary from the key constants. For
/// example, skipping a concert sends K_SKIPPED_FINAL_CONCERT with a K_TRACK_ID entry, and a star
/// unlock sends K_UNLOCKED_BONUS_TRACK with K_OVERALL_STARS. The fields are static and not
/// readonly, so any code can reassign them at runtime.
/// </summary>
public class AnalyticsConstants {
  /// <summary>
  /// Event names. The string value, not the field name, is what reaches the analytics backend, so
  /// renaming a value splits that event's history into two names.
  /// </summary>
  public static string K_APP_LAUNCH = "APP_LAUNCH";
  public static string K_PA_BTN_PRESSED = "PA_BTN_PRESSED";
  public static string K_PA_ENTERED = "PA_ENTERED";
  public static string K_PA_MAIL_SENT = "PA_MAIL_SENT";
  public static string K_PA_REVIEW_PRESSED = "PA_REVIEW_PRESSED";
  public static string K_PA_FB_PRESSED = "PA_FB_PRESSED";
  public static string K_PA_SHARE_PRESSED = "PA_SHARE_PRESSED";
  public static string K_PA_TWITTER_PRESSED = "PA_TWITTER_PRESSED";
  public static string K_PA_WEBSITE_PRESSED = "PA_WEBSITE_PRESSED";
  public static string K_PA_APP_SELECTED = "PA_APP_SELECTED";
  public static string K_PA_PRIVACY_PRESSED = "PA_PRIVACY_PRESSED";
  public static string K_PA_FEEDBACK_PRESSED = "PA_FEEDBACK_PRESSED";
  public static string K_PARENTAL_GATE = "PARENTAL_GATE";
  public static string K_SETT_RESET_PROGRESS = "SETT_RESET_PROGRESS";
  public static string K_SETT_RESTORE_PURCHASES = "SETT_RESTORE_PURCHASES";
  public static string K_SETT_SET_DIFFICULTY = "SETT_SET_DIFFICULTY";
  public static string K_SETT_LANGUAGE_CHANGED = "SETT_LANGUAGE_CHANGED";
  public static string K_OURAPPS_ENTERED = "OURAPPS_ENTERED";
  public static string K_OURAPPS_APP_SELECTED = "OURAPPS_APP_SELECTED";
  public static string K_OURAPPS_APP_ENTERED = "OURAPPS_APP_ENTERED";
  public static string K_SELECTED_TRACK = "SELECTED_TRACK";
  public static string K_ENTERED_TRACK = "ENTERED_TRACK";
  public static string K_SELECTED_INSTRUMENT = "SELECTED_INSTRUMENT";
  public static string K_SKIPPED_SAMPLE = "SKIPPED_SAMPLE";
  public static string K_PAUSED_GAME = "PAUSED_GAME";
  public static string K_RESTART_PLAYING = "RESTART_PLAYING";
  public static string K_EXIT_PLAYING = "EXIT_PLAYING";
  public static string K_PASSED_LEVEL= "PASSED_LEVEL";
  public static string K_PASSED_TRACK = "PASSED_TRACK";
	public static string K_LISTENED_FINAL_CONCERT = "LISTENED_FINAL_CONCERT";
  public static string K_SKIPPED_FINAL_CONCERT = "SKIPPED_FINAL_CONCERT";
  public static string K_UNLOCKED_BONUS_TRACK = "UNLOCKED_BONUS_TRACK";
  public static string K_ENTERED_BUY_TRACK = "ENTERED_BUY_TRACK";
  public static string K_ENTERED_SHOP = "ENTERED_SHOP";
  public static string K_PURCHASE_BUTTON_PRESSED = "PURCHASE_BUTTON_PRESSED";
  public static string K_PURCHASE_COMPLETED = "PURCHASE_COMPLETED";
  public static string K_TUTORIAL_COMPLETED = "TUTORIAL_COMPLETED";
	public static string K_TUTORIAL_LAUNCHED = "TUTORIAL_LAUNCHED";
  
  /// <summary>
  /// Parameter keys, used as dictionary keys alongside an event rather than as events themselves.
  /// </summary>
  public static string K_APP_IDENTIFIER = "app_identifier";
  public static string K_PLATFORM = "platform";
  public static string K_SUCCESSFUL_PARAMETER = "successful";
  public static string K_DIFFICULTY_PARAMETER = "difficulty";
  public static string K_APP_NAME_PARAMETER = "app_name";
  public static string K_LANGUAGE_PARAMETER = "language";
  
  public static string K_SOURCE = "source";
	
	/// <summary>
	/// Gameplay parameter keys. K_TRACK_ID is filled with a concert id when a skipped concert is
	/// reported, so track ids and concert ids share this key.
	/// </summary>
	public static string K_TRACK_ID = "track_id";
  public static string K_INSTRUMENT_ID= "instrument_id";
  public static string K_INSTRUMENT_STARS= "instrument_stars";
  public static string K_TRACK_STARS= "track_stars";
  public static string K_OVERALL_STARS = "overall_stars";
  public static string K_TRACK_COMPLETED = "track_completed";
  public static string K_LEVEL = "level";
  public static string K_LEVEL_REPETITION = "level_repetitions";
  public static string K_PURCHASE_PARAM = "purchase_param";
  /// <summary>
  /// Its value is camelCase, unlike the snake_case keys above it, and it is sent exactly as
  /// written.
  /// </summary>
  public static string K_PURCHASED_FROM_VIDEO = "fromVideo";
}
