using System;

namespace SC_Service
{
    /// <summary>
    /// A service row of the Actions panel: a service that must be stopped or started before the
    /// install goes on. It is the service row RedistributableRow.RedistributableRow lays out, as its own type so the
    /// Actions panel tells it apart from the redistributable rows that also use RedistributableRow.
    /// </summary>
    public class SC_Service : RedistributableRow.RedistributableRow
    {
        public SC_Service()
        {
        }

        /// <summary>
        /// sTitle must not be null (as for RedistributableRow). The row shows a label, not a check box, so
        /// every listed service is acted on; bSelected (true at every call) has nothing to set.
        /// </summary>
        public SC_Service(string sTitle, string sDisplay, string sService, bool bSelected)
            : base(sTitle, sService, sDisplay, sService)
        {
        }
    }
}
