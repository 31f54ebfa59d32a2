/*
 * Tracks whether a host is reachable by pinging it periodically, driven by an outside per-frame
 * Update(dT) call. Initialise strips the scheme and trailing slash, resolves the hostname once to
 * an IP address, and arms a short first delay. Update counts that delay down, starts a Ping, and
 * polls it on each call until it finishes or times out, then waits the longer delay. The online
 * and offline events fire only when IsOnline changes, and the singleton shares this state with all
 * callers.
 */
using UnityEngine;
using System;
using System.Net;

namespace Assets.Scripts.Engine.Web
{
	public class WebConnectivityUtility
	{
		public event Action ToOnlineHandler;
		public event Action ToOfflineHandler;

		private static WebConnectivityUtility instance;

		private static string HTTP = "http://";
		private static string FORWARD_SLASH = "/";
		private static float PING_INITIAL_DELAY = 0.5f;
		private static float PING_DELAY = 10.0f;
		private static float PING_TIMEOUT = 1.5f;

		private string formattedHostname;
		private string ipAddress;
		private Ping ping;
		private float pingDelay;
		private float pingTimeout;

		private WebConnectivityUtility()
		{
			
		}
		
		// singleton
		public static WebConnectivityUtility Instance
		{
			get
			{
				return instance ?? (instance = new WebConnectivityUtility());
			}
		}
		
		public bool IsOnline { get; private set; }

		public void Initialise(string hostname)
		{
			IsOnline = false;
			
			formattedHostname = string.Empty;
			ipAddress = string.Empty;

			FormatHostname(hostname);
			// If resolution throws or finds no addresses, ipAddress stays empty and Update never
			// pings, so IsOnline stays false until Initialise is called again.
			ResolveIPAddress();

			ping = null;
			pingDelay = PING_INITIAL_DELAY;
			pingTimeout = PING_TIMEOUT;
		}

		private void FormatHostname(string hostname)
		{
			formattedHostname = hostname;
			
			// remove http 
			if (formattedHostname.StartsWith(HTTP))
			{
				formattedHostname = formattedHostname.Substring(HTTP.Length);
			}
			// remove forward slash
			if (formattedHostname.EndsWith(FORWARD_SLASH))
			{
				// Only one trailing slash is removed, e.g. "host/" becomes "host".
				formattedHostname = formattedHostname.Substring(0, formattedHostname.Length - 1);
			}
		}
		
		private void ResolveIPAddress()
		{
			try
			{
				IPAddress[] addresses = Dns.GetHostAddresses(formattedHostname);

				if (addresses.Length > 0)
				{
					ipAddress = addresses[0].ToString();
				}
			}
			catch (Exception)
			{
				// fail silently. User is not connected to a network / the internet.
			}
		}

		public void Update(float dT)
		{
			// The delay counts down only while no ping is in flight, so the 10-second gap starts
			// after a result has been handled.
			if (ping == null)
			{
				// count down the delay between attempted pings
				pingDelay -= dT;
			}

			if (ipAddress.Length > 0 && pingDelay <= 0.0f)
			{
				CheckIsOnline(dT);
			}
		}
		
		private void CheckIsOnline(float dT)
		{
			if (ping == null)
			{
				// initiate a ping (async, during subsequent invocations of CheckIsOnline)
				ping = new Ping(ipAddress);
				
				// initialise the ping timeout
				pingTimeout = PING_TIMEOUT;
			}
			
			// reduce ping timeout
			pingTimeout -= dT;
			
			// evaluate progress towards timeout or reception of ping result
			if (ping.isDone || pingTimeout <= 0.0f)
			{
				// Unity reports a time of -1 for a ping that has not completed, so a ping cut off
				// by the 1.5-second timeout counts as failure; at 60 frames per second that is
				// about 90 polls.
				if (ping.time == -1)
				{
					PingFailedHandler(); // host not found
				}
				else
				{
					PingSucceededHandler(); // pong received
				}

				ping = null;
				pingDelay = PING_DELAY;
			}
		}
		
		private void PingSucceededHandler()
		{
			if (!IsOnline && ToOnlineHandler != null)
			{
				ToOnlineHandler();
			}
			
			IsOnline = true;
		}
		
		private void PingFailedHandler()
		{
			if (IsOnline && ToOfflineHandler != null)
			{
				ToOfflineHandler();
			}
			
			IsOnline = false;
		}
		
		public bool IsOnlineViaCarrier()
		{
			return IsOnline && Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork;
		}
		
		public bool IsOnlineViaLAN()
		{
			// Equivalent to IsOnline; no connection type is checked here or in IsOnlineViaWiFi.
			return IsOnline && true;
		}
		
		public bool IsOnlineViaWiFi()
		{
			return IsOnline && true;
		}

		public bool IsOnlineViaWiFiOrLAN()
		{
			return IsOnlineViaWiFi() || IsOnlineViaLAN();
		}
		
		public bool IsOnlineViaRestrictedConnection()
		{
			return IsOnlineViaCarrier();
		}
	}
}
