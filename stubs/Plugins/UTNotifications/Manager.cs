// Stand-in for UTNotifications' Manager: no notification is shown. What it is asked to schedule is kept
// in Scheduled (until cancelled) and logged.
using System.Collections.Generic;
using UnityEngine;

namespace UTNotifications
{
	public class Manager
	{
		/// <summary>A notification asked for: shown triggerInSeconds after it was scheduled.</summary>
		public class Notification
		{
			public int id, triggerInSeconds;
			public string title, text;
		}

		private static Manager instance;
		public static Manager Instance { get { return instance ?? (instance = new Manager()); } }

		public bool Initialized { get; private set; }
		public readonly List<Notification> Scheduled = new List<Notification>();

		public bool Initialize(bool willHandleReceivedNotifications)
		{
			Initialized = true;
			Debug.Log("Notifications: initialize");
			return true;
		}

		public bool NotificationsEnabled()
		{
			return Initialized;
		}

		/// <summary>Replaces any notification with the same id.</summary>
		public void ScheduleNotification(int triggerInSeconds, string title, string text, int id)
		{
			Scheduled.RemoveAll(n => n.id == id);
			Scheduled.Add(new Notification { id = id, triggerInSeconds = triggerInSeconds, title = title, text = text });
			Debug.Log("Notifications: schedule " + id + " in " + triggerInSeconds + "s: " + title + " - " + text);
		}

		public void CancelAllNotifications()
		{
			Scheduled.Clear();
			Debug.Log("Notifications: cancel all");
		}
	}
}
