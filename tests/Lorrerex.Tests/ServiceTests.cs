using System;
using System.Linq;
using System.ServiceModel;
using System.Xml.Linq;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Iras.PeriodService;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The service layer as the web applications reach it: a generated proxy (021 PeriodBALClient) calls the running
    /// service host (host/services-start.sh must have started it, and stubs/SqlServer/run.sh the database) at the address
    /// that host/ServiceHost/client-endpoints.config gives its contract.
    /// </summary>
    public class ServiceTests
    {
        private static PeriodBALClient Client()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!System.IO.File.Exists(System.IO.Path.Combine(root, "Lorrerex.ePayroll.sln")))
                root = System.IO.Path.GetDirectoryName(root.TrimEnd('/', '\\'));
            XElement endpoint = XDocument.Load(System.IO.Path.Combine(root, "host", "ServiceHost", "client-endpoints.config"))
                .Descendants("endpoint").Single(e => (string)e.Attribute("contract") == "PeriodService.IPeriodBAL");
            return new PeriodBALClient(new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue },
                new EndpointAddress((string)endpoint.Attribute("address")));
        }

        private static AccessToken Token(string user)
        {
            return new AccessToken { SqlServer = "127.0.0.1,1433", CompanyKey = "DEMO", User = new User { UserID = user } };
        }

        [Fact]
        public void PeriodOfAnEmploymentTypeIsKeptThroughTheService()
        {
            PeriodBALClient client = Client();
            client.Insert("202405", "E", "Z", Token("ADMIN"));
            client.Insert("202406", "M", "Z", Token("ADMIN"));

            var rows = client.LoadPeriodByEmpType("Z", Token("ADMIN")).Tables[0].Rows;

            Assert.Equal(1, rows.Count);
            Assert.Equal("202406", rows[0]["PERIOD"].ToString().Trim());
            Assert.Equal("M", rows[0]["CYCLE"].ToString().Trim());
        }

        /// <summary>
        /// A service's failure reaches the page as a fault that carries the service's message (here the refusal of a
        /// user the company database does not know).
        /// </summary>
        [Fact]
        public void FailureOfAServiceReachesTheCallerWithItsMessage()
        {
            var fault = Assert.ThrowsAny<FaultException>(() => Client().LoadPeriodByEmpType("Z", Token("NOBODY")));

            Assert.Contains("Unauthorized User", fault.Message);
        }
    }
}
