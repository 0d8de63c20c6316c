// Stands in for Unity's bridge to the phone's native Java library (AndroidJavaObject/AndroidJavaClass):
// each call is written to standard error as class.method(args) and kept in AndroidJavaObject.calls; nothing else happens.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        // Every call made, as written to standard error, for tests.
        public static List<string> calls = new List<string>();
        readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; Log(className, "<init>", args); }
        public void Call(string methodName, params object[] args) { Log(className, methodName, args); }
        internal static void Log(string className, string methodName, object[] args)
        {
            var line = className + "." + methodName + "(" + string.Join(", ", args) + ")";
            calls.Add(line);
            Console.Error.WriteLine(line);
        }
    }

    public class AndroidJavaClass
    {
        readonly string className;
        public AndroidJavaClass(string className) { this.className = className; }
        public void CallStatic(string methodName, params object[] args) { AndroidJavaObject.Log(className, methodName, args); }
    }
}
