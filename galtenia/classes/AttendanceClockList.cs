/*
 * Holds one clock entry read from JSON: its name, distance and coordinates, all kept as strings,
 * plus a message.
 */
using Xamarin.Forms.Internals;

namespace galtenia.classes
{
    [Preserve(AllMembers = true)]
    class AttendanceClockList
    {
        /// <summary>
        /// Json.NET fills these parameters by matching JSON property names without regard to case,
        /// so the parameter names must follow the JSON keys.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        public AttendanceClockList(string clockName, string distanceFromClock, string vOLTLatitude,
            string vOLTLongitude, string strMessage)
        {
            ClockName = clockName;
            DistanceFromClock = distanceFromClock;
            VOLTLatitude = vOLTLatitude;
            VOLTLongitude = vOLTLongitude;
            this.strMessage = strMessage;
        }
        public string ClockName { get; set; }
        public string DistanceFromClock { get; set; }
        public string VOLTLatitude { get; set; }
        public string VOLTLongitude { get; set; }
        public string strMessage { get; set; }

    }
}
