/*
 * Receives Firebase Cloud Messaging messages delivered to this service and logs the sender and the
 * notification body under the FBMS tag. A message with no notification part logs an empty body.
 */
using Android.App;
using Android.Util;
using Firebase.Messaging;

namespace TalmeTor.Droid
{
			[Service]
			[IntentFilter(new [] { "com.google.firebase.MESSAGING_EVENT" })]
			public class FCNService : FirebaseMessagingService
			{
					public override void OnMessageReceived(RemoteMessage message)
					{
							string TAG = "FBMS";
							Log.Debug(TAG, "From: " + message.From);
							Log.Debug(TAG, "Notification Message Body: " + message.GetNotification()?.Body);
					}
			}
}
