/*
 * Checks the main form's SMS and e-mail sending by reading outbox.txt, where each message appears
 * as a Kind, Account, To and Body block followed by a blank line. Sending waits for the configured
 * interval since the last message, and the tests skip that wait by moving m_cTimeLastSMS two
 * minutes back.
 */
using System;
using System.IO;
using Xunit;

namespace SpeedOMeter.Tests
{
    public class SmsTests : Harness
    {
        /// <summary>
        /// Returns an empty string while nothing has been sent.
        /// </summary>
        private string Outbox()
        {
            string strPath = Path.Combine(Dir, "outbox.txt");
            return File.Exists(strPath) ? File.ReadAllText(strPath) : "";
        }

        private static void IntervalPassed(MainForm f)
        {
            // Two minutes back is more than the Interval=1 that both tests configure.
            Set(f, "m_cTimeLastSMS", DateTime.Now.AddMinutes(-2));
        }

        [Fact]
        public void ImHere_SendsTheTextWithTagsAsSmsToNumbersAndMailThroughEachAccount()
        {
            File.WriteAllLines(Path.Combine(Dir, "accounts.txt"), new string[] { "Work", "Home" });
            WriteIni("[SMS]\nInterval=1\nAddress=8-(916)-123-45-67, friend@example.com\n" +
                "Text=At %Latitude% %Longitude% %Altitude% %Speed% %Azimuth% %GoogleMaps%\n");
            MainForm f = StartMainForm();
            Feed(Fix("5545.5000", "03737.0000", 27));
            PumpUntilValue(f, "Latitude", "55°45'30''N");

            Click(f, "menuItemBroadCastSMS");
            Assert.Equal("", Outbox());   // not before the interval has passed since the start

            IntervalPassed(f);
            Click(f, "menuItemBroadCastSMS");
            // Each tag is replaced by the shown value, and %GoogleMaps% becomes a map link with
            // the position in decimal degrees.
            string strBody = "Body: At 55°45'30''N 37°37'00''E 152 m 50.0 km/h 90° http://maps.google.com/m/local?q=55.75834,37.61666\n";
            // The number is reduced to its digits and sent once as an SMS with no account. The
            // e-mail address gets one message for each account listed in accounts.txt, in file
            // order.
            Assert.Equal(
                "Kind: SMS\nAccount: \nTo: 89161234567\n" + strBody + "\n" +
                "Kind: E-mail\nAccount: Work\nTo: friend@example.com\n" + strBody + "\n" +
                "Kind: E-mail\nAccount: Home\nTo: friend@example.com\n" + strBody + "\n", Outbox());
        }

        [Fact]
        public void Periodic_SendsEveryIntervalAndOnlyIfThePositionChangedWhenAsked()
        {
            WriteIni("[SMS]\nSend=True\nSendIfChanged=True\nInterval=1\nAddress=100\nText=%Latitude%\n");
            MainForm f = StartMainForm();
            Feed(Fix("5545.5000", "03737.0000", 27));
            PumpUntilValue(f, "Latitude", "55°45'30''N");
            Assert.Equal("", Outbox());

            IntervalPassed(f);
            Feed(Fix("5545.5000", "03737.0000", 27));
            Pump(delegate { return Outbox() != ""; }, 10);
            // The first fix after the interval sends the position.
            Assert.Equal("Kind: SMS\nAccount: \nTo: 100\nBody: 55°45'30''N\n\n", Outbox());

            IntervalPassed(f);
            Feed(Fix("5545.5000", "03737.0000", 27));
            // The same position sent again produces nothing, because SendIfChanged is set.
            Pump(500);
            Assert.Equal("Kind: SMS\nAccount: \nTo: 100\nBody: 55°45'30''N\n\n", Outbox());

            IntervalPassed(f);
            // Half an arc minute further north changes the latitude, so a message is sent again.
            Feed(Fix("5546.0000", "03737.0000", 27));
            Pump(delegate { return Outbox().Contains("55°46'00''N"); }, 10);
            Assert.EndsWith("Body: 55°46'00''N\n\n", Outbox());
        }
    }
}
