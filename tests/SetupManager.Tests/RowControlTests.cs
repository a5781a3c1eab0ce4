/*
 * Builds one redistributable row with a title and one with an empty title; without a title the
 * cbAction control moves up from 35 to 8 and takes the row's text, while the service name is kept.
 */
using Xunit;

namespace SetupManager.Tests
{
    public class RowControlTests
    {
        [Fact]
        public void ServiceRowWithoutTitleMovesItsTextIntoTheTitlePlace()
        {
            var withTitle = new RedistributableRow.RedistributableRow("Services to stop", "svc", "Stop the host service", "K2Server");
            var withoutTitle = new RedistributableRow.RedistributableRow(string.Empty, "svc", "Stop the host service", "K2Server");

            Assert.Equal(35, withTitle.Controls["cbAction"].Top);
            Assert.Equal(8, withoutTitle.Controls["cbAction"].Top);
            Assert.Equal("Stop the host service", withoutTitle.Controls["cbAction"].Text);
            Assert.Equal("K2Server", withoutTitle.ServiceName);
        }
    }
}
