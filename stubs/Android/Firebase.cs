// Stand-in for Android: Firebase messaging and instance ids. The phone keeps the subscribed topics
// and the token; a pushed message and the first token reach the app's declared services.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Host;

namespace Firebase.Messaging
{
	public class FirebaseMessaging : Java.Lang.Object
	{
		public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();

		static string File
		{
			get { return Path.Combine(Phone.DataDir, "firebase", "topics.txt"); }
		}

		/// <summary>
		/// The topics this phone is subscribed to.
		/// </summary>
		public static SortedSet<string> Topics
		{
			get { return new SortedSet<string>(System.IO.File.Exists(File) ? System.IO.File.ReadAllLines(File) : new string[0]); }
		}

		static void Save(SortedSet<string> topics)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(File));
			System.IO.File.WriteAllLines(File, topics);
		}

		public void SubscribeToTopic(string topic)
		{
			var topics = Topics;
			topics.Add(topic);
			Save(topics);
		}

		public void UnsubscribeFromTopic(string topic)
		{
			var topics = Topics;
			topics.Remove(topic);
			Save(topics);
		}

		/// <summary>
		/// A message sent to a topic the phone is subscribed to reaches the app's messaging
		/// service; with no topic it doesn't arrive.
		/// </summary>
		public static bool Push(string body)
		{
			var topic = Topics.FirstOrDefault();
			if (topic == null)
				return false;
			var service = (FirebaseMessagingService)Services.Create("com.google.firebase.MESSAGING_EVENT");
			service?.OnMessageReceived(new RemoteMessage("/topics/" + topic, body));
			return service != null;
		}
	}

	public class FirebaseMessagingService : Service
	{
		public virtual void OnMessageReceived(RemoteMessage message)
		{
		}
	}

	public class RemoteMessage : Java.Lang.Object
	{
		readonly Notification _notification;

		internal RemoteMessage(string from, string body)
		{
			From = from;
			_notification = new Notification(body);
		}

		public string From { get; private set; }

		public Notification GetNotification()
		{
			return _notification;
		}

		public class Notification : Java.Lang.Object
		{
			internal Notification(string body)
			{
				Body = body;
			}

			public string Body { get; private set; }
		}
	}

	/// <summary>
	/// The app's services, found as the manifest would list them: [Service] with an intent filter.
	/// </summary>
	static class Services
	{
		internal static Service Create(string action)
		{
			var type = Phone.App.GetType().Assembly.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ServiceAttribute>() != null && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(action)));
			if (type == null)
				return null;
			var service = (Service)Activator.CreateInstance(type);
			service.OnCreate();
			return service;
		}
	}
}

namespace Firebase.Iid
{
	public class FirebaseInstanceId : Java.Lang.Object
	{
		public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

		static string File
		{
			get { return Path.Combine(Phone.DataDir, "firebase", "token.txt"); }
		}

		public string Token
		{
			get { return System.IO.File.Exists(File) ? System.IO.File.ReadAllText(File) : null; }
		}

		/// <summary>
		/// At the app's first start the phone gets a token, and the app's instance id service hears
		/// of it.
		/// </summary>
		internal static void Start(Application app)
		{
			if (System.IO.File.Exists(File))
				return;
			Directory.CreateDirectory(Path.GetDirectoryName(File));
			System.IO.File.WriteAllText(File, Guid.NewGuid().ToString("N"));
			var service = Messaging.Services.Create("com.google.firebase.INSTANCE_ID_EVENT") as FirebaseInstanceIdService;
			service?.OnTokenRefresh();
			Phone.Record("log", "I/FirebaseInstanceId: new token sent to " + service?.GetType().Name);
		}
	}

	public class FirebaseInstanceIdService : Service
	{
		public virtual void OnTokenRefresh()
		{
		}
	}
}
