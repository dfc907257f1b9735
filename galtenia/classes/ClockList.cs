/*
 * Holds one clock's settings read from JSON: an ID and a name, in and out values for work, break,
 * leave, sick and business, all as strings, and a message. Each property is bound to an explicit
 * JSON key, and Json.NET builds the object through the marked constructor. Preserve keeps the
 * members from being removed by the linker.
 */
using Xamarin.Forms.Internals;
using Newtonsoft.Json;

namespace galtenia.classes
{
    [Preserve(AllMembers = true)]

    class ClockList
    {
        /// <summary>
        /// Json.NET passes matching JSON values into these parameters, and a key absent from the
        /// JSON arrives as null, leaving that property null.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        public ClockList(string clockID,string clockName,string workIn,string workOut,string breakIn,string breakOut,string leaveIn,string leaveOut,
            string sickIn,string sickOut, string businessIn,string businessOut, string strmessage)
        {
            this.ClockID = clockID;
            this.ClockName = clockName;
            this.WorkIn = workIn;
            this.WorkOut = workOut;
            this.BreakIn = breakIn;
            this.BreakOut = breakOut;
            this.LeaveIn = leaveIn;
            this.LeaveOut = leaveOut;
            this.SickIn = sickIn;
            this.SickOut = sickOut;
            this.BusinessIn = businessIn;
            this.BusinessOut = businessOut;
            this.strMessage = strmessage;
        }
        /// <summary>
        /// The explicit key fixes the JSON name, so renaming the C# property does not change what
        /// it reads.
        /// </summary>
        [JsonProperty("strMessage")]
        public string strMessage { get; set; }
        [JsonProperty("ClockID")]
        public string ClockID { get; set; }
        [JsonProperty("ClockName")]
        public string ClockName { get; set; }
        [JsonProperty("WorkIn")]
        public string WorkIn { get; set; }
        [JsonProperty("WorkOut")]
        public string WorkOut { get; set; }
        [JsonProperty("BreakIn")]
        public string BreakIn { get; set; }
        [JsonProperty("BreakOut")]
        public string BreakOut { get; set; }
        [JsonProperty("LeaveIn")]
        public string LeaveIn { get; set; }
        [JsonProperty("LeaveOut")]
        public string LeaveOut { get; set; }
        [JsonProperty("SickIn ")]
        public string SickIn { get; set; }
        [JsonProperty("SickOut")]
        public string SickOut { get; set; }
        [JsonProperty("BusinessIn")]
        public string BusinessIn { get; set; }
        [JsonProperty("BusinessOut")]
        public string BusinessOut { get; set; }
        

    }
}
