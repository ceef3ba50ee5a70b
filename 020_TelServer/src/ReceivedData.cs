/*
 * Holds one received record as four strings and orders records by parsing Time as a date and time.
 */
using System;

namespace TelServer
{
	public class ReceivedData : IComparable
	{
		public string Time
		{
			get;
			set;
		}

		public string InNum
		{
			get;
			set;
		}

		public string Cid
		{
			get;
			set;
		}

        public string DivNum
        {
            get;
            set;
        }

		int IComparable.CompareTo(object obj)
		{
			ReceivedData receivedData = (ReceivedData)obj;
			try
			{
				DateTime dateTime1 = DateTime.Parse(this.Time);
				DateTime dateTime2 = DateTime.Parse(receivedData.Time);
				return DateTime.Compare(dateTime1, dateTime2);
			}
			catch
			{
			}
			// A null or unparsable Time on either side makes the records compare as equal.
			return 0;
		}
	}
}
