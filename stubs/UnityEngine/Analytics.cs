// Stand-in for Unity Analytics (UnityEngine.Analytics): events are printed.
using System;
using System.Globalization;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void Transaction(string productId, decimal amount, string currency)
        {
            // Only prints here; Unity sends it to Analytics.
            Console.WriteLine("[analytics] transaction " + productId + " " + amount.ToString(CultureInfo.InvariantCulture) + " " + currency);
        }
    }
}
