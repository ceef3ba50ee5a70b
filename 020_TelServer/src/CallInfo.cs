/*
 * Keeps one shared caller and called number record per trunk id, with every access locked on the
 * list itself. Add updates matching entries in place instead of inserting a second one, and Del
 * removes all entries for a trunk.
 */
using System.Collections.Generic;


namespace TelServer
{
	public class CallInfo
	{
		public int TrunkId;
		public string CallerId;
		public string CalledId;

		public CallInfo(int i, string c, string r)
		{
			TrunkId = i;
			CallerId = c;
			CalledId = r;
		}
	}

	internal static class CallInfoList
	{
		public static List<CallInfo> cil = new List<CallInfo>();

		public static void Add(CallInfo c)
		{
			lock (cil)
			{
				bool exist = false;
				foreach (CallInfo info in cil)
				{
					if (info.TrunkId == c.TrunkId)
					{
						info.CallerId = c.CallerId;
						info.CalledId = c.CalledId;
						exist = true;
					}
				}

				if (exist == false)
					cil.Add(c);
			}
		}

		public static void Del(int i)
		{
			lock (cil)
			{
				cil.RemoveAll(c => c.TrunkId == i);
			}
		}

		public static string GetRedirectingId(int Id)
		{
			lock (cil)
			{
				foreach (CallInfo info in cil)
				{
					if (info.TrunkId == Id && info.CalledId.Length > 0)
						return info.CalledId;
				}
			}

			// Returned when no entry for the trunk has a non-empty called number.
			return "Err";
		}
	}
}
