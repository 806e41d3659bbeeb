// Stand-in for Aspose.Email's AppointmentSaveFormat: the one format MapiCalendar.Save is asked
// for, iCalendar (RFC 5545).
namespace Aspose.Email.Calendar
{
	public enum AppointmentSaveFormat
	{
		Ics
	}
}
