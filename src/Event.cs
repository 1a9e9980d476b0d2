/*
 * Static relay that tags progress and error messages with the step in ID that sent them and raises
 * them to the handlers attached to Notify and Exception.
 */
using System;
using System.Windows.Forms;

namespace BuildMaster
{
	public class Event
	{
		public enum ID
		{
			HelperObject		= 0,
			SourceSafeGet		= 1,
			VisualStudio		= 2,
			BuildFileHandler	= 3,
			SourceSafeLabel		= 4,
			InstallShield		= 5,
		};

		public delegate void EventNotification(Event.ID a_nEventID, string a_strMessage);
		public static event EventNotification Notify;
		public delegate void ExceptionNotification(Event.ID a_nEventID, string a_strMessage);
		public static event ExceptionNotification Exception;

		public Event()
		{
		}

		public static void Send(Event.ID a_nEventID, string a_strMessage)
		{
			Notify(a_nEventID, a_strMessage);
		}

		/// <summary>
		/// Formats the message as "&lt;exception type&gt; @ &lt;message&gt;", e.g.
		/// "System.IO.IOException @ ...", before raising Exception.
		/// </summary>
		public static void Error(Event.ID a_nEventID, string strType, string a_strMessage)
		{
			string strMessage = strType + " @ " + a_strMessage;
			Exception(a_nEventID, strMessage);
		}
	}
}
