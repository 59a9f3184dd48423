// Stand-in for Firebase Analytics: logs each event it is asked to send.
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, string parameterName, int parameterValue)
        {
            Debug.Log("Analytics: " + name + " " + parameterName + "=" + parameterValue);
        }
    }
}
