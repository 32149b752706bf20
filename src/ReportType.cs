/// <summary>
/// What a user report (user_report.jsp "type") is about.
/// </summary>
public enum ReportType
{
	Player = 0,
	Club = 1,
	Event = 2,
	Chat = 3
}
