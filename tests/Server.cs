/*
 * Runs the program for the tests: it picks a free loopback port, runs the start script under bash
 * with PORT set, and polls the start page until it answers. Dispose sends SIGTERM and waits. Tests
 * either create one directly or share one through the "server" collection fixture.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Welririx.CDR.Tests
{
	/// <summary>
	/// The program, started as the README does (./start) on a free loopback port, and stopped.
	/// </summary>
	public sealed class Server : IDisposable
	{
		private readonly Process process;

		public Server()
		{
			// Port 0 lets the system pick a free port. The listener is stopped so that the program
			// can bind that port.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint) listener.LocalEndpoint).Port;
			listener.Stop();
			string root = AppDomain.CurrentDomain.BaseDirectory;
			// Walks up from the test output folder to the first folder that holds the start
			// script.
			while (!File.Exists(Path.Combine(root, "start")))
			{
				root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
			}
			ProcessStartInfo start = new ProcessStartInfo("bash", Path.Combine(root, "start")) { UseShellExecute = false };
			start.EnvironmentVariables["PORT"] = port.ToString();
			process = Process.Start(start);
			BaseUrl = "http://127.0.0.1:" + port;
			using (HttpClient client = new HttpClient())
			{
				// Retries every half second for up to 90 seconds. Once the time is up or the
				// process has exited, the next failure stops the process and is rethrown.
				for (DateTime end = DateTime.Now.AddSeconds(90); ; Thread.Sleep(500))
				{
					try
					{
						client.GetAsync(BaseUrl + Browser.StartPath).Result.EnsureSuccessStatusCode();
						return;
					}
					catch (Exception) when (DateTime.Now < end && !process.HasExited)
					{
					}
					catch (Exception)
					{
						Dispose();
						throw;
					}
				}
			}
		}

		public string BaseUrl { get; private set; }

		public void Dispose()
		{
			// Sends SIGTERM, then waits up to 20 seconds for the program to exit.
			Process.Start("kill", "-TERM " + process.Id).WaitForExit();
			process.WaitForExit(20000);
		}
	}

	/// <summary>
	/// One Server for every class in the "server" collection, created once and disposed after they
	/// finish.
	/// </summary>
	[CollectionDefinition("server")]
	public class ServerCollection : ICollectionFixture<Server>
	{
	}
}
