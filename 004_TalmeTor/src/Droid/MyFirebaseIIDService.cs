/*
 * Firebase instance-ID service whose OnTokenRefresh reads the refreshed token from
 * FirebaseInstanceId whenever Firebase signals a token change.
 */
using Android.App;
using Firebase.Iid;

namespace TalmeTor.Droid 
{
	[Service]
	[IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
	public class MyFirebaseIIDService : FirebaseInstanceIdService
	{			
		public override void OnCreate()
		{
			base.OnCreate();
		}

		public override void OnTokenRefresh()
		{
			var refreshedToken = FirebaseInstanceId.Instance.Token;
		}
    }
}
