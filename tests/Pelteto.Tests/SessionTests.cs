/*
 * Tests SessionManager and TimeManager against an HttpListener on a free loopback port. The game
 * reaches it through the PELTETO_GAME_SERVER_URL variable, and its answers are run by stepping the
 * engine's frame loop. The server loop answers every request with the current _answer as JSON,
 * adds _setCookie when set, and records each request's Cookie header. Tests set these fields
 * first, then send a request and call runUntil until the callback has fired.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Pelteto.Protocol;
using UnityEngine;
using Xunit;

namespace Pelteto.Tests
{
    // SessionManager's requests against a small game server on this machine, answered on the
    // engine's frame loop as the game sees them.
    public class SessionTests : IDisposable
    {
        /// <summary>
        /// Shared by the test thread and the serve loop.
        /// </summary>
        readonly HttpListener _server = new HttpListener();
        /// <summary>
        /// One entry per request, in arrival order, which may be null when a request carried no
        /// cookie. The list is locked on both sides because serve adds to it from a pool thread.
        /// </summary>
        readonly List<string> _cookies = new List<string>();
        string _answer;
        string _setCookie;

        /// <summary>
        /// Resets the engine loop, then binds a TcpListener to port 0 so the system picks a free
        /// port. The listener stops so HttpListener can take that port; the variable is set without
        /// the trailing slash.
        /// </summary>
        public SessionTests()
        {
            EngineLoop.Reset();
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string url = "http://127.0.0.1:" + port + "/";
            _server.Prefixes.Add(url);
            _server.Start();
            Environment.SetEnvironmentVariable("PELTETO_GAME_SERVER_URL", url.TrimEnd('/'));
            // The loop isn't awaited, and it ends on its own once the listener is closed in
            // Dispose.
            Task.Run(serve);
        }

        public void Dispose()
        {
            // Closing the listener makes the pending GetContextAsync throw, which ends serve. The
            // variable and engine loop are cleared for the next test.
            _server.Close();
            Environment.SetEnvironmentVariable("PELTETO_GAME_SERVER_URL", null);
            EngineLoop.Reset();
        }

        async Task serve()
        {
            while (_server.IsListening)
            {
                HttpListenerContext context;
                try { context = await _server.GetContextAsync(); }
                catch (Exception) { return; }
                // The header is recorded before answering, so once a callback fires its request is
                // already in the list.
                lock (_cookies) _cookies.Add(context.Request.Headers["Cookie"]);
                if (_setCookie != null)
                    context.Response.AddHeader("Set-Cookie", _setCookie);
                byte[] body = Encoding.UTF8.GetBytes(_answer);
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// Steps frames of 1/30 second until done holds or ten seconds of real time pass, then
        /// fails the test if it still doesn't hold.
        /// </summary>
        static void runUntil(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed < TimeSpan.FromSeconds(10))
                EngineLoop.RunFrame(1f / 30f);
            Assert.True(done());
        }

        [Fact]
        public void time_manager_takes_the_server_clock_and_its_zone_and_date_rules_follow_it()
        {
            // The server clock is five hours ahead of the device. An offset of 540 minutes puts
            // server local time nine hours past UTC.
            DateTime served = DateTime.UtcNow.AddHours(5);
            _answer = "{\"timeUTC\":\"" + served.ToString("o") + "\",\"offset\":540}";

            Singleton<TimeManager>.instance.initialize();
            // Waits until the server time has been taken; four hours ahead can only come from the
            // answer, not from the device clock.
            runUntil(() => TimeManager.serverTimeUTC > DateTime.UtcNow.AddHours(4));

            Assert.InRange(TimeManager.serverTimeUTC, served, served.AddMinutes(1));
            // With the 540 minute offset, midnight UTC on that day becomes 09:00 server local
            // time.
            DateTime wall = TimeManager.toServerLocalTime(new DateTime(2030, 1, 1, 0, 0, 0, DateTimeKind.Utc));
            Assert.Equal(new DateTime(2030, 1, 1, 9, 0, 0), wall);

            // Date rules read the server's clock, not the device's.
            Assert.True(DateTime.UtcNow.AddHours(-1).isPassedMoreTime(TimeSpan.FromHours(5)));
            // A time two hours after the device's now is already behind the server's five, so it
            // is expired; six hours ahead is not.
            Assert.True(DateTimeUtil.isExpired(DateTime.UtcNow.AddHours(2)));
            Assert.False(DateTimeUtil.isExpired(DateTime.UtcNow.AddHours(6)));
        }

        [Fact]
        public void the_session_cookie_logs_in_travels_back_and_an_error_code_fails_the_request()
        {
            SessionManager session = MonoSingleton<SessionManager>.instance;
            _answer = "{\"errorCode\":0}";
            // The first answer sets the session cookie; the session id read from it is the value
            // before the first semicolon.
            _setCookie = "_rs2m_sess=abc123; Path=/";
            RequestResultCode? first = null;
            session.getServerTime((RequestResultCode result, ServerTime value, Action retry) => first = result);
            runUntil(() => first.HasValue);

            Assert.True(SessionManager.isOK(first.Value));
            Assert.True(session.isLoggedIn);
            Assert.Equal("abc123", session.getSessionId());

            // The second answer sends no cookie and error 119, which fails the request and asks
            // for a logout.
            _answer = "{\"errorCode\":119}";
            _setCookie = null;
            RequestResultCode? second = null;
            session.getServerTime((RequestResultCode result, ServerTime value, Action retry) => second = result);
            runUntil(() => second.HasValue);

            Assert.False(SessionManager.isOK(second.Value));
            Assert.True(second.Value.shouldLogout());
            // The last request carried the stored cookie back, as the full header value given
            // earlier.
            lock (_cookies) Assert.Equal("_rs2m_sess=abc123; Path=/", _cookies[_cookies.Count - 1]);
        }
    }
}
