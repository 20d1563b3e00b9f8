// Stand-in for the outside Echevil NetworkMonitor component, which no package registry serves.
// NetworkMonitor lists the machine's network adapters and measures the chosen one: about once a
// second it reads the adapter's received and sent byte counters and turns the difference into
// KB per second.
using System;
using System.Collections;
using System.Net.NetworkInformation;

namespace Echevil
{
	public class NetworkAdapter
	{
		public string Name;
		public double DownloadSpeedKbps;
		public double UploadSpeedKbps;

		internal NetworkInterface nic;
		internal long received;
		internal long sent;

		public override string ToString()
		{
			return Name;
		}
	}

	public class NetworkMonitor
	{
		NetworkAdapter[] adapters;
		NetworkAdapter monitored = null;
		DateTime sampled;
		System.Timers.Timer timer = new System.Timers.Timer(1000);

		/// <summary>
		/// The loopback adapter and adapters that are down are left out, so the first entry is a
		/// real one.
		/// </summary>
		public NetworkMonitor()
		{
			ArrayList list = new ArrayList();
			foreach(NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
			{
				if(nic.NetworkInterfaceType != NetworkInterfaceType.Loopback && nic.OperationalStatus != OperationalStatus.Down)
				{
					NetworkAdapter adapter = new NetworkAdapter();
					adapter.Name = nic.Name;
					adapter.nic = nic;
					list.Add(adapter);
				}
			}
			adapters = (NetworkAdapter[])list.ToArray(typeof(NetworkAdapter));
			timer.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed);
		}

		public NetworkAdapter[] Adapters
		{
			get { return adapters; }
		}

		public void StartMonitoring(NetworkAdapter adapter)
		{
			StopMonitoring();
			sample(adapter);
			monitored = adapter;
			timer.Start();
		}

		public void StopMonitoring()
		{
			timer.Stop();
			if(monitored != null)
			{
				monitored.DownloadSpeedKbps = 0;
				monitored.UploadSpeedKbps = 0;
				monitored = null;
			}
		}

		/// <summary>
		/// Reads the counters and returns the seconds since the last reading.
		/// </summary>
		double sample(NetworkAdapter adapter)
		{
			IPv4InterfaceStatistics stats = adapter.nic.GetIPv4Statistics();
			adapter.received = stats.BytesReceived;
			adapter.sent = stats.BytesSent;
			DateTime now = DateTime.Now;
			double seconds = (now - sampled).TotalSeconds;
			sampled = now;
			return seconds;
		}

		void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			NetworkAdapter adapter = monitored;
			if(adapter == null)
			{
				return;
			}
			long received = adapter.received;
			long sent = adapter.sent;
			double seconds = sample(adapter);
			adapter.DownloadSpeedKbps = (adapter.received - received) / 1024.0 / seconds;
			adapter.UploadSpeedKbps = (adapter.sent - sent) / 1024.0 / seconds;
		}
	}
}
