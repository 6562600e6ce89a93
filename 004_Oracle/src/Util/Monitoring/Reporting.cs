/*
 * Holds one shared DotNetMonitor, exposed both as a ReportingInterface and, through a cast, as a
 * NotificationControl; Enabled starts false.
 */
namespace Oracle.Util.Monitoring {


public static class Reporting {
   public static readonly ReportingInterface INSTANCE = new DotNetMonitor();
   public static readonly NotificationControl NOTIFICATION_INSTANCE = (NotificationControl) INSTANCE;
   public static bool Enabled = false;
}

}
