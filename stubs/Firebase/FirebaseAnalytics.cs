// Stand-in for Firebase Analytics: records (FirebaseAnalytics.Logged) and prints every event it is given.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Firebase.Analytics
{
    public class Parameter
    {
        public readonly string Name;
        public readonly object Value;

        public Parameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public Parameter(string name, long value)
        {
            Name = name;
            Value = value;
        }

        public Parameter(string name, double value)
        {
            Name = name;
            Value = value;
        }

        public override string ToString() => Name + "=" + Convert.ToString(Value, CultureInfo.InvariantCulture);
    }

    public static class FirebaseAnalytics
    {
        public static readonly List<string> Logged = new List<string>();

        /// <summary>
        /// This stub does not check the name or parameters. Firebase drops events whose names break
        /// its naming rules.
        /// </summary>
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            string line = string.Join(" ", parameters.Select(p => p.ToString()).Prepend(name));
            Logged.Add(line);
            Console.WriteLine("[analytics] " + line);
        }

        public static void LogEvent(string name, string parameterName, string parameterValue) => LogEvent(name, new Parameter(parameterName, parameterValue));

        public static void LogEvent(string name, string parameterName, long parameterValue) => LogEvent(name, new Parameter(parameterName, parameterValue));

        public static void LogEvent(string name, string parameterName, double parameterValue) => LogEvent(name, new Parameter(parameterName, parameterValue));
    }
}
