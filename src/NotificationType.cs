/// <summary>
/// Local notifications NativeMessagesManager schedules, each with its own localized title and message.
/// </summary>
public enum NotificationType {LIFES_RECOVERED, TIME_WITHOUT_PLAYING_DAY, TIME_WITHOUT_PLAYING_WEEK};
