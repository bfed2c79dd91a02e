// Stand-in for Android: the Java.Lang, Java.IO and Java.Util types the app and Ralnevex.Droid use.
using System;
using System.Reflection;

namespace Java.Lang
{
	public interface ICharSequence
	{
	}

	public interface IRunnable
	{
		void Run();
	}

	/// <summary>
	/// Base of every stand-in Android object. Strings and numbers convert to it, as in Xamarin.
	/// </summary>
	public class Object
	{
		public Class Class
		{
			get { return new Class(GetType()); }
		}

		public static implicit operator Object(string value)
		{
			return new String(value);
		}

		public static implicit operator Object(int value)
		{
			// An int becomes a String of its decimal digits here, where Xamarin makes a
			// Java.Lang.Integer.
			return new String(value.ToString());
		}
	}

	public class String : Object, ICharSequence
	{
		readonly string _value;

		public String(string value)
		{
			_value = value;
		}

		public override string ToString()
		{
			return _value;
		}
	}

	public sealed class Runnable : Object, IRunnable
	{
		readonly Action _handler;

		public Runnable(Action handler)
		{
			_handler = handler;
		}

		public void Run()
		{
			_handler();
		}
	}

	/// <summary>
	/// Reflection over the stand-in's own fields, as Java reflection sees an object's fields.
	/// </summary>
	public class Class : Object
	{
		readonly Type _type;

		internal Class(Type type)
		{
			_type = type;
		}

		public Reflect.Field GetDeclaredField(string name)
		{
			// Base classes are searched too here, where Java's getDeclaredField looks only at the
			// class itself.
			for (var type = _type; type != null; type = type.BaseType)
			{
				var field = type.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
				if (field != null)
					return new Reflect.Field(field);
			}
			throw new NoSuchFieldException(name);
		}
	}

	public class NoSuchFieldException : System.Exception
	{
		public NoSuchFieldException(string name) : base(name)
		{
		}
	}

	public class IllegalAccessException : System.Exception
	{
	}
}

namespace Java.Lang.Reflect
{
	public class Field : Java.Lang.Object
	{
		readonly FieldInfo _field;

		internal Field(FieldInfo field)
		{
			_field = field;
		}

		public bool Accessible { get; set; }

		public Java.Lang.Object Get(Java.Lang.Object obj)
		{
			if (!Accessible && !_field.IsPublic)
				throw new Java.Lang.IllegalAccessException();
			return (Java.Lang.Object)_field.GetValue(obj);
		}

		public void Set(Java.Lang.Object obj, Java.Lang.Object value)
		{
			if (!Accessible && !_field.IsPublic)
				throw new Java.Lang.IllegalAccessException();
			_field.SetValue(obj, value);
		}
	}
}

namespace Java.IO
{
	public class File : Java.Lang.Object
	{
		public File(string path)
		{
			AbsolutePath = System.IO.Path.GetFullPath(path);
			// This also creates a directory at the path, which the java.io.File constructor never
			// does.
			System.IO.Directory.CreateDirectory(AbsolutePath);
		}

		public string AbsolutePath { get; private set; }
	}
}

namespace Java.Util
{
	public class Locale : Java.Lang.Object
	{
		public Locale(string language)
		{
			Language = language;
		}

		public string Language { get; private set; }
	}
}

namespace Android.Runtime
{
	public enum JniHandleOwnership
	{
		DoNotTransfer = 0
	}

	public static class ResourceIdManager
	{
		public static void UpdateIdValues()
		{
		}
	}
}
