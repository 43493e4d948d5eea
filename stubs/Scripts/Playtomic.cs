// Stand-in for Playtomic, an analytics service that can't be had: it logs each metric and sends
// nothing.
namespace Playtomic
{
    public static class Log
    {
        static void Metric(string text) { UnityEngine.Debug.Log("Playtomic (stand-in, not sent): " + text); }
        public static void LevelCounterMetric(string name, int level) { Metric(name + " at level " + level); }
        public static void CustomMetric(string name) { Metric(name); }
        public static void LevelAverageMetric(string name, int level, float value) { Metric(name + " at level " + level + ": " + value); }
    }
}
