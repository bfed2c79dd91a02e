// Stand-in for Android: namespaces of Mono.Android that the app's files name in a using and take
// nothing from; each holds one internal type so that the namespace exists.
namespace Android.Database { internal static class NamespaceHolder { } }
namespace Android.Appwidget { internal static class NamespaceHolder { } }
namespace Android.Locations { internal static class NamespaceHolder { } }
namespace Android.Net { internal static class NamespaceHolder { } }
namespace Android.Support.V4.Content { internal static class NamespaceHolder { } }
namespace Java.Nio { internal static class NamespaceHolder { } }
