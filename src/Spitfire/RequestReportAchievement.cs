/*
 * Request that reports one Achievement and returns an Achievement.
 */
using DavinciConnector;

namespace Spitfire
{
    [API("achievement/reportAchievement", description = "Report a achivement")]
    public class RequestReportAchievement : Request<Achievement>
    {
        public Achievement achievement { get; set; }
    }
}
