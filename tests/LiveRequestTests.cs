/*
 * Tests LiveRequest.RequestData against a board served by an HttpListener on the loopback address,
 * which answers one request with a fixed body. The tests check the LiveData fields the answer
 * fills, the copy saved as LastData.xml, the form-encoded request body and the error text each
 * answer maps to. The last tests check LiveData.CalcTimespan formatting on its own.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace LiveBB.Tests
{
	public class LiveRequestTests : WorkingDirectoryTest
	{
		/// <summary>
		/// timestampNow minus timestampLast is 90061 seconds: 86400 + 3600 + 60 + 1, so one day,
		/// one hour, one minute and one leftover second.
		/// </summary>
		private const string Stats = "<?xml version=\"1.0\" ?>\n<livebb><timestampLast>1000</timestampLast><timestampNow>91061</timestampNow>"
			+ "<pms>2</pms><threads>3</threads><posts>6</posts><favthreads>1</favthreads><favposts>4</favposts></livebb>";

		/// <summary>
		/// Binding port 0 lets the system pick an unused port; stopping the listener frees it for
		/// the board or leaves it closed.
		/// </summary>
		private static int FreePort() {
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>
		/// Lets LiveRequest.RequestData ask a board on this machine that answers the given body, and
		/// returns the body of the request it received.
		/// </summary>
		private static string RequestFrom(string answer, string nickname, string pwhash) {
			// HttpListener prefixes must end in '/', so the URL does too.
			BaseConfig.Url = "http://127.0.0.1:" + FreePort() + "/";
			using (HttpListener board = new HttpListener()) {
				board.Prefixes.Add(BaseConfig.Url);
				board.Start();
				// GetContext blocks until a request arrives, so the board serves on a pool thread
				// while the test thread makes the request.
				Task<string> served = Task.Run(() => {
					HttpListenerContext context = board.GetContext();
					string request = new StreamReader(context.Request.InputStream).ReadToEnd();
					byte[] data = Encoding.ASCII.GetBytes(answer);
					context.Response.OutputStream.Write(data, 0, data.Length);
					context.Response.Close();
					return request;
				});
				LiveRequest.RequestData(nickname, pwhash);
				return served.Result;
			}
		}

		[Fact]
		public void TheStatsAnswerFillsLiveDataAndIsKeptInLastData() {
			UserConfig.EnableFavs = false;
			RequestFrom(Stats, "alice", "hash");
			// An empty ErrorMsg marks a successful fetch.
			Assert.Equal("", LiveData.ErrorMsg);
			Assert.Equal(2, LiveData.CountPMS);
			Assert.Equal("3", LiveData.CountThreads);
			Assert.Equal("6", LiveData.CountPosts);
			Assert.Equal("1", LiveData.CountFavThreads);
			Assert.Equal("4", LiveData.CountFavPosts);
			Assert.Equal("1d 1h 1m", LiveData.Timespan);
			// The answer is saved byte for byte.
			Assert.Equal(Stats, File.ReadAllText("LastData.xml"));
		}

		[Theory]
		[InlineData(false, "nick=al+ice&passhash=0a1b")]
		[InlineData(true, "nick=al+ice&passhash=0a1b&favids=1,13")]
		public void TheRequestCarriesNickAndPasshashAndFavidsOnlyWithFavourites(bool enableFavs, string request) {
			UserConfig.EnableFavs = enableFavs;
			UserConfig.Favorites = "1,13";
			// The space in "al ice" is sent as '+'; favids appears only when EnableFavs is set.
			Assert.Equal(request, RequestFrom(Stats, "al ice", "0a1b"));
		}

		[Theory]
		[InlineData("unknown username", "ErrorUnknownUsername")]
		[InlineData("wrong password", "ErrorWrongPassword")]
		[InlineData("access denied", "ErrorAccessDenied")]
		[InlineData("db error", "ErrorDB")]
		[InlineData("<!DOCTYPE html>\n<html></html>", "ErrorBoardDisabled")]
		[InlineData("<?xml version=\"1.0\" encoding=\"windows-1252\"?>\n<html></html>", "ErrorBoardDisabled")]
		[InlineData("Service Unavailable", "ErrorUnknown")]
		public void EachErrorAnswerMapsToItsText(string answer, string text) {
			RequestFrom(answer, "alice", "hash");
			// The Texts property is looked up by name. Both an HTML doctype and an XML prolog with
			// an html root mean the board is disabled, and unrecognised text maps to ErrorUnknown.
			Assert.Equal(typeof(Texts).GetProperty(text).GetValue(null), LiveData.ErrorMsg);
		}

		[Fact]
		public void ARefusedConnectionGivesErrorConnectAfterTheDataWasReset() {
			LiveData.CountPosts = "6";
			// Nothing listens on the freed port, so the connection is refused. CountPosts turning
			// from "6" to "-" shows the data was reset first.
			BaseConfig.Url = "http://127.0.0.1:" + FreePort() + "/";
			LiveRequest.RequestData("alice", "hash");
			Assert.Equal(Texts.ErrorConnect, LiveData.ErrorMsg);
			Assert.Equal("-", LiveData.CountPosts);
		}

		private static string TimespanOf(int seconds) {
			LiveData.TimestampLast = 1000;
			LiveData.TimestampNow = 1000 + seconds;
			LiveData.CalcTimespan();
			return LiveData.Timespan;
		}

		[Fact]
		public void TheTimespanShowsHoursWithDaysAndAlwaysMinutes() {
			// Hours appear with days even when zero, days only when nonzero, and 59 seconds rounds
			// down to "0m".
			Assert.Equal("1d 0h 0m", TimespanOf(86400));
			Assert.Equal("1h 1m", TimespanOf(3660));
			Assert.Equal("0m", TimespanOf(59));
		}
	}
}
