// Stand-in for Unity's Android Java bridge (AndroidJavaObject, AndroidJavaClass): logs the Java class and each call with its arguments.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		protected readonly string javaName;

		public AndroidJavaObject(string className, params object[] args) : this(className, true)
		{
			Engine.Print("AndroidJavaObject: new " + className + "(" + string.Join(", ", args) + ")");
		}

		internal AndroidJavaObject(string javaName, bool quiet)
		{
			this.javaName = javaName;
		}

		public void Call(string methodName, params object[] args)
		{
			Engine.Print("AndroidJavaObject: " + javaName + "." + methodName + "(" + string.Join(", ", args) + ")");
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true)
		{
			Engine.Print("AndroidJavaClass: " + className);
		}

		public T GetStatic<T>(string fieldName)
		{
			Engine.Print("AndroidJavaClass: " + javaName + "." + fieldName);
			// Reads no Java field, unlike Unity: any type except AndroidJavaObject gives default,
			// and that type gives a logging object.
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(javaName + "." + fieldName, true) : default;
		}
	}
}
