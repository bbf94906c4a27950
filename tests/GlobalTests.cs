/*
 * Covers the work of the object that lives across scenes: the tap effect, banners, reminders,
 * saving and the clock, mostly through the player's printed output and the prefs it saves. The
 * JSON test calls JsonTools directly inside the test process instead of starting the player. The
 * clock test runs a small TCP server and points HTTP_PROXY at it, so the player's time request is
 * answered locally.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

// Jobs 9-14: the tap effect, banners, reminders, saving on quit, the clock and the JSON lookup.
public class GlobalTests : Game {
	[Fact]
	public void ATapPlaysACopyOfTheEffectAfterAWhile() {
		// The copy is not there yet 0.3 s after the tap, but it is by 0.5 s, with the printed
		// position and rotation.
		Assert.Null(Line(Show("", "click Button OnMouseDown", "run 0.3"), "Effect(Clone)"));
		Assert.Equal("Effect(Clone) at (0.00, 1.00, 2.00) rot (90.00, 0.00, 0.00)", Line(Show("", "click Button OnMouseDown", "run 0.5"), "Effect(Clone)"));
	}

	[Fact]
	public void BannersShowOneAfterAnotherAndOnTheRightMouseButton() {
		string[] shown = Show("");
		// Only the first banner shows on the first frame; the second follows within 0.1 s.
		Assert.NotNull(Line(shown, "Banner1"));
		Assert.Null(Line(shown, "Banner2"));
		Assert.NotNull(Line(Show("", "run 0.1"), "Banner2"));
		// The left button, 0, does not call the bridge; the right button, 1, does.
		Assert.DoesNotContain("banner shown", Play("", "mouse 0"));
		Assert.Contains("banner shown", Play("", "mouse 1"));
	}

	[Fact]
	public void RemindersAreScheduledInTheBackgroundAndCancelledOnComingBack() {
		string output = Play("", "pause");
		// The three reminders come 1, 2 and 5 days out: 86400, 172800 and 432000 seconds.
		Assert.Contains("in 86400 s: City Bus: Passengers are waiting at the bus stop\n", output);
		Assert.Contains("in 172800 s: City Bus: A new bus is on sale in City Bus\n", output);
		Assert.Contains("in 432000 s: City Bus: Your bus in City Bus is waiting for you\n", output);
		// Coming back cancels all three, and that is the last thing printed.
		Assert.EndsWith("cancelled 3 notifications\n", Play("", "pause", "resume"));
		// Quitting still schedules the reminders but ends the player before show can print the
		// menu.
		output = Play("", "click GlobalObject QuitApplication", "show");
		Assert.Contains("in 432000 s", output);
		Assert.DoesNotContain("menu", output);
		// After going back to the menu there is still exactly one GlobalObject.
		string[] shown = Show("", ToCars, "tap Escape", "run 0.1");
		Assert.Single(shown, "GlobalObject");
	}

	[Fact]
	public void TheWordsTakeTurnsRoundTheListAndTheTurnIsSaved() {
		// Starting the turn at 1 makes the first reminder use the second message and the second
		// use the third.
		string output = Play("Push index=1", "pause", "quit");
		Assert.Contains("notification 1 in 86400 s: City Bus: A new bus is on sale in City Bus\n", output);
		Assert.Contains("notification 2 in 172800 s: City Bus: Your bus in City Bus is waiting for you\n", output);
		// The saved turn reads 1 again after the run.
		Assert.Equal("1", Pref("Push index"));
	}

	[Fact]
	public void SavingStoresTheQuitTimeAndTheEnergy() {
		Play("", "click GlobalObject Saver");
		// With no time from the server, the saved quit time is the system clock, within the last
		// minute.
		Assert.InRange(DateTime.Parse(Pref("QuitTime")), DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);
		Assert.Equal("0", Pref("Energy"));
	}

	[Fact]
	public void TheClockKeepsTheTimeServersAnswerOrTheSystemClockWhenItFails() {
		// The server answers every request with a fixed 19-byte time, the Content-Length given.
		TcpListener server = new TcpListener(IPAddress.Loopback, 0);
		server.Start();
		Task.Run(() => {
			while (true) {
				using TcpClient client = server.AcceptTcpClient();
				client.GetStream().Read(new byte[4096]);
				client.GetStream().Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 19\r\n\r\n2026-12-11 10:20:30"));
			}
		});
		proxy = "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port;
		// Six seconds of running give the clock time to ask.
		Play("", "run 6", "click GlobalObject Saver");
		server.Stop();
		Assert.Equal("2026-12-11 10:20:30", Pref("QuitTime"));
		// With the server stopped, the request fails and the system clock is used.
		Play("", "run 6", "click GlobalObject Saver");
		Assert.InRange(DateTime.Parse(Pref("QuitTime")), DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);
	}

	[Fact]
	public void JsonLookupGivesAKeysStringAndNullWhileTheJsonIsUnset() {
		JsonTools.json = null;
		Assert.Null(JsonTools.getString("name"));
		JsonTools.json = "{\"name\": \"City Bus\", \"stops\": 3}";
		Assert.Equal("City Bus", JsonTools.getString("name"));
		// A number value gives null, not its text.
		Assert.Null(JsonTools.getString("stops"));
	}
}
